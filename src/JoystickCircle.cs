using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//This script is designed to be attached to object that would like to receive information from Circle Joystick.
public class JoystickCircle: MonoBehaviour
{	
	//If you want area & finger to appear even you release your hands from the joystick then enable these two option.
	public bool isThumbAreaAlwaysVisible;
	public bool isThumbFingerAlwaysVisible;
	
	//The radius of area to care about.
	public float radiusThumbAreaRatio;
	
	//Other joystick to control. For example, one joystick is to control move & another joystic is to control aim.
	public JoystickCircle otherJoystickToControl;

	//Types of force: linear, cubic or exponential.
	public enum OutputForceType{
		Linear,
		Cubic,
		Exponential
	}
	
	public OutputForceType forceOutputType;
	public float outputAngleRad;
	public float outputForce;
	public GUITexture guiThumbArea;
	public GUITexture guiThumbFinger;

	Vector2 positionInitialThumbArea;
	Transform transformThumbArea;
	Transform transformThumbFinger;
	Vector2 touchOffset;
	Rect areaAvailable;
	float radiusThumbArea;
	float alphaInitialThumbArea;
	float alphaInitialThumbFinger;
		
	public bool isActive = true;

	public bool isDynamicLocation = true; //This joystick as ease to set new position next to where you touch.	
	public Vector2 touchOffsetRatio = new Vector2(0.0f, 0.0f); //small error fine for fingers.
	public Rect areaAvailableRatio = new Rect(0.0f, 0.0f, 0.5f, 1.0f); //Left half of the screen.
	public float timeFadeInThumbArea = 0.4f;
	public float timeFadeOutThumbArea = 0.4f;
	public float timeFadeInThumbFinger = 0.4f;
	public float timeFadeOutThumbFinger = 0.4f;	
	public float timeReturnBackOrigin = 0.2f;
	float angleOfTouch = 0f;

	public Vector2 outputXY = Vector2.zero;

	int lastFingerId = -1;
	bool isResetPreviously = true;
	float[] tiempo = new float[3];

	// Use this for initialization
	void Start ()
	{	
		alphaInitialThumbArea = guiThumbArea.color.a;
		alphaInitialThumbFinger = guiThumbFinger.color.a;
		transformThumbArea = guiThumbArea.transform;
		transformThumbFinger = guiThumbFinger.transform;	
		
		// Converts the ratio rect into pixels once; a later screen size change is not picked up.
		areaAvailable.x = areaAvailableRatio.x * Screen.width;
		areaAvailable.y = areaAvailableRatio.y * Screen.height;
		areaAvailable.width = areaAvailableRatio.width * Screen.width;
		areaAvailable.height = areaAvailableRatio.height * Screen.height;
		touchOffset = new Vector2(touchOffsetRatio.x * Screen.width, touchOffsetRatio.y * Screen.height);
		isTouched = false;
		// Radius is read in the pixelInset units of the NGUI scaling below, as the circle is drawn.
		float scale = UIRoot.GetPixelSizeAdjustment(gameObject);
		radiusThumbArea = guiThumbArea.pixelInset.width * scale / 2.0f;
		
		//If the size of texture is not specified, then use the size of transform.
		if(radiusThumbArea <= 0.0f) {
			// Fallback when the texture has no pixel width: transform scale is in screen-width
			// fractions, so 0.2 on a 1000 px screen gives radius 100.
			radiusThumbArea = transformThumbArea.localScale.x * Screen.width / 2.0f;
		}
		
		//The original position of area-circle in the screen. In pixel. Bottom-left corner is (0, 0)
		positionInitialThumbArea = new Vector2(transformThumbArea.position.x * Screen.width, 
			transformThumbArea.position.y * Screen.height);
		
		if(isThumbAreaAlwaysVisible == false) {
			guiThumbArea.color = new Color(guiThumbArea.color.r, guiThumbArea.color.g, guiThumbArea.color.b, 0.0f);
		}

		if (isThumbFingerAlwaysVisible == false) {
			guiThumbFinger.color = new Color (guiThumbFinger.color.r, guiThumbFinger.color.g, guiThumbFinger.color.b, 0.0f);
		}
		
		// Scales both textures by the NGUI pixel-size adjustment so the joystick keeps its
		// apparent size across resolutions.
		var rect = guiThumbArea.pixelInset;
		rect.width = rect.width * scale;
		rect.height = rect.height * scale;
		guiThumbArea.pixelInset = rect;
		
		rect = guiThumbFinger.pixelInset;
		rect.width = rect.width * scale;
		rect.height = rect.height * scale;
		guiThumbFinger.pixelInset = rect;

	}

	void Disable () {
		gameObject.SetActive (false);
	}
	
	//Close the joystick and say goodbye.
	void Reset(){//Reset to nothing to be controlled.
		
		if(otherJoystickToControl) {
			otherJoystickToControl.isActive = false;
		}

		StartCoroutine (ReturnBackThumbFingerToOrigin (timeReturnBackOrigin));
		
		outputForce = 0.0f;
		outputAngleRad = 0.0f;
		outputXY = Vector2.zero;
		lastFingerId = -1;
		
		if(isThumbAreaAlwaysVisible == false) {
			StartCoroutine(FadeOutCoroutine(guiThumbArea, timeFadeOutThumbArea, 0.0f));
		}
		
		if(isThumbFingerAlwaysVisible == false) {
			StartCoroutine(FadeOutCoroutine(guiThumbFinger, timeFadeOutThumbFinger, 0.0f));
		}
	}	
	IEnumerator ReturnBackThumbFingerToOrigin (float timeToReturnBack){
		
		float initialPositionX = guiThumbFinger.pixelInset.x;
		float initialPositionY = guiThumbFinger.pixelInset.y;
		
		float time = 0.0f;
		float timePercent;		
		while(time <= timeToReturnBack){
			
			time += Time.deltaTime;
			timePercent = Mathf.Clamp(time / timeToReturnBack, 0.0f, 1.0f);
			// Lerps the knob inset from where it was towards the area centre over the given time;
			// the clamp stops overshoot on the last frame.
			guiThumbFinger.pixelInset = new Rect(initialPositionX + ( positionInitialThumbArea.x - guiThumbFinger.pixelInset.width / 2.0f - initialPositionX ) * timePercent,	//>>>>>>>
																			initialPositionY + ( positionInitialThumbArea.y - guiThumbFinger.pixelInset.height / 2.0f - initialPositionY ) * timePercent,	//VVVVVVVVV
																			guiThumbFinger.pixelInset.width,
																			guiThumbFinger.pixelInset.height);
			
			yield return null;
			// Stops when a new touch has taken the joystick before the knob is back.
			if(lastFingerId != -1)
				yield break;
		}
	}	
	void showThumbArea(Vector2 centerPositionThumbArea){		
		//The position of display is indicated by bottom-left corner of it.
		guiThumbArea.pixelInset = new Rect(centerPositionThumbArea.x - guiThumbArea.pixelInset.width / 2.0f,	//>>>>>>>
											centerPositionThumbArea.y - guiThumbArea.pixelInset.height / 2.0f,	//VVVVVVVVV
											guiThumbArea.pixelInset.width,
											guiThumbArea.pixelInset.height);

		guiThumbFinger.pixelInset = new Rect(centerPositionThumbArea.x - guiThumbFinger.pixelInset.width / 2.0f,	//>>>>>>>
											centerPositionThumbArea.y - guiThumbFinger.pixelInset.height / 2.0f,	//VVVVVVVVV
											guiThumbFinger.pixelInset.width,
											guiThumbFinger.pixelInset.height);
		
		positionInitialThumbArea = centerPositionThumbArea;
	}
	void showThumbFinger(Vector2 touchPositionFinger){
		
		float distance = Vector2.Distance(touchPositionFinger, positionInitialThumbArea);
		
		//Rad
		outputAngleRad = Mathf.Atan2(touchPositionFinger.y - positionInitialThumbArea.y, touchPositionFinger.x - positionInitialThumbArea.x);
		// outputXY is always a unit vector or zero; magnitude is carried separately in
		// outputForce, so callers multiply the two.
		outputXY = new Vector2(Mathf.Cos(outputAngleRad), Mathf.Sin(outputAngleRad));
		angleOfTouch = (outputAngleRad) * Mathf.Rad2Deg; 
		
		// Inside the circle the knob follows the finger and force scales from 0 to 1; outside,
		// force is pinned at 1 and the knob is clamped to the rim.
		if(distance <= radiusThumbArea) {
		
			if(forceOutputType == OutputForceType.Linear) {			
				outputForce = distance / radiusThumbArea;
			}
			else if(forceOutputType == OutputForceType.Cubic) {				
				// Half the radius gives 0.125.
				outputForce = (distance * distance * distance) / (radiusThumbArea * radiusThumbArea * radiusThumbArea);
			}
			else if(forceOutputType == OutputForceType.Exponential) {
				// Normalised so distance 0 gives 0 and distance equal to the radius gives 1, e.g.
				// half the radius gives (e^0.5-1)/(e-1), about 0.38.
				outputForce = (Mathf.Exp(distance / radiusThumbArea) -1.0f) / (Mathf.Exp(1.0f) - 1.0f);
			}
			else {
				print("Error - Unknown output force Type " + forceOutputType);
			}
			
			guiThumbFinger.pixelInset = new Rect(touchPositionFinger.x - guiThumbFinger.pixelInset.width / 2.0f,	//>>>>>>>
												touchPositionFinger.y - guiThumbFinger.pixelInset.height / 2.0f,	//VVVVVVVVV
												guiThumbFinger.pixelInset.width,
												guiThumbFinger.pixelInset.height);
		}
		else {//The finger is outside of the circle. So the direction of joystick output is the same as arrow but force is 1.0f and doesn't follow the finger.
			outputForce = 1.0f;
			
			// Places the knob on the rim along the touch angle, so it never leaves the area circle
			// however far the finger drags.
			guiThumbFinger.pixelInset = new Rect(positionInitialThumbArea.x + (radiusThumbArea * Mathf.Cos(outputAngleRad)) - guiThumbFinger.pixelInset.width / 2.0f,	//>>>>>>>
												positionInitialThumbArea.y + (radiusThumbArea * Mathf.Sin(outputAngleRad)) - guiThumbFinger.pixelInset.height / 2.0f,	//VVVVVVVVV
												guiThumbFinger.pixelInset.width,
												guiThumbFinger.pixelInset.height);
		}	
		
		if(otherJoystickToControl && otherJoystickToControl.isActive == false) //Someone is playing it.
			otherJoystickToControl.isActive = true;
	}
	
	IEnumerator FadeInCoroutine(GUITexture guiTextureForFadeIn, float timeFadeIn, float alphaAfterFadeIn){		
		float alphaInitial = guiTextureForFadeIn.color.a;		
		float time = 0.0f;
		float timePercent;
		
		//Simple interpolation to achieve smooth fade-in.
		while(time <= timeFadeIn) {
			time += Time.deltaTime;
			// Not clamped, so the final frame can overshoot the target alpha; the assignment after
			// the loop sets the exact value.
			timePercent = time / timeFadeIn;
			guiTextureForFadeIn.color = new Color(guiTextureForFadeIn.color.r, guiTextureForFadeIn.color.g, guiTextureForFadeIn.color.b,
					alphaInitial + (alphaAfterFadeIn - alphaInitial) * timePercent);
			yield return null;
		}
		
		guiTextureForFadeIn.color = new Color(guiTextureForFadeIn.color.r, guiTextureForFadeIn.color.g, guiTextureForFadeIn.color.b,
				alphaAfterFadeIn);
	}
	
	IEnumerator FadeOutCoroutine(GUITexture guiTextureForFadeOut, float timeFadeOut, float alphaAfterFadeOut){		
		float alphaInitial = guiTextureForFadeOut.color.a;
		float time = 0.0f;
		float timePercent;
		
		//Simple interpolation to achieve smooth fade-out.
		while(time <= timeFadeOut) {
			time += Time.deltaTime;
			timePercent = time / timeFadeOut;
			guiTextureForFadeOut.color = new Color(guiTextureForFadeOut.color.r, guiTextureForFadeOut.color.g, guiTextureForFadeOut.color.b,
					alphaInitial - (alphaInitial - alphaAfterFadeOut) * timePercent);
			yield return null;
		}
		
		guiTextureForFadeOut.color = new Color(guiTextureForFadeOut.color.r, guiTextureForFadeOut.color.g, guiTextureForFadeOut.color.b,
				alphaAfterFadeOut);

	}

	bool isTouched;
	public float velocidad;
	void Update () {
		if (isActive) {
		}
		else{
			// Resets only once after the joystick was used and then deactivated; isResetPreviously
			// stops a reset every frame.
			if(isResetPreviously == false){ //If this joystick is accepted at first and abandon it.
				Reset();
				isResetPreviously = true;
			}
			else { //This joystick is never accepted.
				return;
			}
		}
	}	

	Touch touch;
	Vector2 touchPositionFinger;	
	bool isHitOnRect;
	bool hasTouchOnButton;
	float touchTime;
	bool longPressDetected = false;
	public bool giro = false;


	void TouchControlForJoystick () {//Do logic for joystick even there is no touched point.
		
		int touchCount = Input.touchCount;
		
		if(touchCount > 0) {
			
			isResetPreviously = false;
			hasTouchOnButton = false;			
			
			//Handle finger movements based on TouchPhase.
			for(int i = 0; i < touchCount; i++) {
				
				touch = Input.GetTouch(i);
				
				//The actual touch point is deviated from actual touch to above direction.(in y direction.)
				touchPositionFinger = touch.position - touchOffset;
				
				//Check whether the user's finger touch on this menu or not.
				isHitOnRect = areaAvailable.Contains(touch.position);
				
				// Claims the joystick for the first finger that lands inside the area; later
				// fingers are ignored until this one lifts.
				if(isHitOnRect && lastFingerId == -1){//Just new touch point on this menu.
					hasTouchOnButton = true; //To help joystick to get the first touch to show area & finger.
					lastFingerId = touch.fingerId;
					
					if(isThumbAreaAlwaysVisible == false){ //Somethings are always visible.
						StartCoroutine(FadeInCoroutine(guiThumbArea, timeFadeInThumbArea, alphaInitialThumbArea));
					}
					
					if(isThumbFingerAlwaysVisible == false) { //Somethings are always visible.
						StartCoroutine(FadeInCoroutine(guiThumbFinger, timeFadeInThumbFinger, alphaInitialThumbFinger));
					}
					
					if(isDynamicLocation){
						// With dynamic location the first touch only recentres the area and no
						// force is produced until the finger moves.
						showThumbArea(touchPositionFinger);
					}
					else {
						showThumbFinger(touchPositionFinger);
					}					
				}
				else if(isHitOnRect && lastFingerId == touch.fingerId){//Still touching the joystick.
					hasTouchOnButton = true; //To help joystick to keep the first touch to show area & finger.
					showThumbFinger(touchPositionFinger);
				}
				else if(lastFingerId == touch.fingerId) {//Abandon the joystick.
					Reset();
					isResetPreviously = true;
				}
				else { //Do nothing. The touch belongs to others.
				}
				
			}
			
			// Any frame without a touch on this joystick resets it, including when only other
			// fingers are down.
			if(!hasTouchOnButton) {//No touch on this joystick. Reset it.
				Reset();
				isResetPreviously = true;
			}
			else { //Something is touched on this menu.			
			}
		}
		else {//No touch on the screen.
			if(isResetPreviously == false) {
				Reset();
				isResetPreviously = true;
			}
			else { //Never use the joystick for a while.			
			}
		}	
	}
	
	void OnFingerDown(FingerDownEvent gesture){
		if (isActive) {
			
			hasTouchOnButton = true; //To help joystick to get the first touch to show area & finger.
			// A fixed id marks the joystick as owned on the gesture path, in place of the real
			// touch finger id.
			lastFingerId = 1;
			
			if (!isThumbAreaAlwaysVisible) { //Somethings are always visible.
				StartCoroutine (FadeInCoroutine (guiThumbArea, timeFadeInThumbArea, alphaInitialThumbArea));
			}
			
			if (!isThumbFingerAlwaysVisible) { //Somethings are always visible.
				StartCoroutine (FadeInCoroutine (guiThumbFinger, timeFadeInThumbFinger, alphaInitialThumbFinger));
			}
			
			if (isDynamicLocation) {
				showThumbArea (gesture.Position);
			} else {
				showThumbFinger (gesture.Position);
			}	
		}
	}

	/// <summary>
	/// Lifting the finger clears outputs and fades the visuals out.
	/// </summary>
	void OnFingerUp(FingerUpEvent gesture){
		if (isActive) {
			hasTouchOnButton = false;
			Reset ();
			isResetPreviously = true;
		}
	}

	void OnDrag(DragGesture gesture) {
		if (isActive) {
			if (hasTouchOnButton) { //To help joystick to keep the first touch to show area & finger.
			showThumbFinger(gesture.Position);
			}
		}
	}
}
