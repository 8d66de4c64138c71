/*
 * Drives the player fish in play: FixedUpdate turns either a tapped target or the JoystickCircle
 * output into a target velocity, eases toward it and pushes the rigidbody, and scales the lantern
 * with the current light level. Triggers record which switch or conch the player is over, so
 * PlayerAction can send that object a message. Damage costs the first following little fish and
 * starts a blinking spell that blocks further damage, or ends the game when none are left.
 * Plankton and toxic pickups share a counter on the gameplay director; reaching 100 switches toxic
 * pickups from harmful to helpful.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour {
	
	public bool LightOn;
	
	private GameManager gameManager;
	public Structs.PlayerState State;
	public tk2dSprite sprite;
	public tk2dSpriteAnimator spriteAnimator;
	public Light Lintern1;
	public Structs.PlayerOrientation orientation;
	
	private Structs.PlayerOverObject overObjectType;
	private GameObject overObject;
	
	public Clock ClockPrefab;
	private Clock Clock;
	
	public List<LittleFish> listLittleFish;
	
	private bool	isPlactonAffected;
	
	public float Speed = 10f;
	
	JoystickCircle joystickCircle;
	
	private Vector3 targetPosition;
	private Vector3 targetDirection;
	private Vector3 pezioPosition;
	
	//Movimiento a marcar
	private Vector3 velocityFinal;
	private Vector3 velocityActual;
	private Vector3 velocityExtra;
	
	/// <summary>
	/// The setter also sets the joystick's isActive, so joystickCircle must be found before TypeMov
	/// is first assigned, as Awake does.
	/// </summary>
	public Structs.PlayerTypeMovement TypeMov
	{
		get
		{
			return this.typeMovement;
		}
		set
		{
			this.typeMovement	= value;
			joystickCircle.isActive = typeMovement == Structs.PlayerTypeMovement.Joystick;
		}
	}
	
	public bool isFlashing;
	
	private bool isPressed;
	public Structs.PlayerTypeMovement typeMovement;
	
	void Awake () {
		this.gameManager	= GameManager.Instance;
		this.joystickCircle	= GameObject.FindGameObjectWithTag("InputCollider").GetComponent<JoystickCircle>();
		orientation	= Structs.PlayerOrientation.Right;
		this.targetPosition	= this.transform.position;
		targetDirection	= Vector3.zero;
		this.TypeMov	= gameManager.PlayerTypeMovement;
		this.overObjectType	= Structs.PlayerOverObject.Nothing;
		this.listLittleFish	= new List<LittleFish>();
		this.isFlashing	= false;
		this.isPlactonAffected	= false;
		CheckLight ();
	}
	
	void CheckLight ()
	{
		if (LightOn)
		{
			Lintern1.enabled = true;
		}
		else
		{
			Lintern1.enabled = false;
		}
	}
	
	void FixedUpdate () {
		if (this.gameManager.GameState== Structs.GameState.Play)
		{
			if(this.typeMovement == Structs.PlayerTypeMovement.Joystick)
			{
				// Set again on every play step; outside play it is cleared, and JoystickCircle's
				// Update then resets itself once if it had been in use.
				joystickCircle.isActive = true;
			}
			
			pezioPosition	= Camera.main.WorldToScreenPoint(this.transform.position);
			Movement();
			// With LightPercentCurrent at 50, intensity is 5 * 0.5 + 1 = 3.5 and range is 100 *
			// 0.5 + 100 = 150.
			Lintern1.intensity	= 5f * this.gameManager.LightPercentCurrent / 100f + 1f;
			Lintern1.range	= 100f * this.gameManager.LightPercentCurrent / 100f + 100f;
			
			
		}
		else
		{
			if(this.typeMovement == Structs.PlayerTypeMovement.Joystick)
			{
				joystickCircle.isActive = false;
			}
		}
	}
	
	protected void Movement ()
	{
		if (this.State == Structs.PlayerState.Idle || this.State == Structs.PlayerState.Swiming)
				{
					if (this.typeMovement == Structs.PlayerTypeMovement.ClickThere)
			{
				if (isPressed == true)
				{
					if (State!=Structs.PlayerState.Swiming)
					AnimateSwim();
					// targetDirection is only refreshed in SetTargetPoint, so the fish keeps that
					// heading while pressed even after passing the point.
					velocityFinal	= targetDirection * 120;
					float angle	= Mathf.Atan2(targetPosition.y-pezioPosition.y,targetPosition.x-pezioPosition.x) * Mathf.Rad2Deg;
					// Both positions are in screen pixels, so a target left of the fish on screen
					// turns the sprite left.
					if (targetPosition.x < pezioPosition.x)
					{
						if(orientation!=Structs.PlayerOrientation.Left)
						SetSpriteLeft ();
					}
					else
					{
						if(orientation!=Structs.PlayerOrientation.Right)
							SetSpriteRight();
					}
					transform.localEulerAngles= new Vector3(0, 0, angle);
				}
				else
				{
					if(State!=Structs.PlayerState.Idle)
					AnimateIdle();
					velocityFinal	= Vector3.zero;
				}
			}	
			else if (this.typeMovement == Structs.PlayerTypeMovement.Joystick)
			{
				if (joystickCircle.outputXY != Vector2.zero)
				{
					if (State!=Structs.PlayerState.Swiming)
					AnimateSwim();
					
					// outputXY is a unit vector and outputForce runs from 0 to 1, so a half-pushed
					// stick pointing right gives (50, 0, 0).
					velocityFinal	= joystickCircle.outputXY * joystickCircle.outputForce * 100;

					transform.localEulerAngles= new Vector3(0, 0, joystickCircle.outputAngleRad * Mathf.Rad2Deg);
					if (joystickCircle.outputXY.x < 0)
					{
						if(orientation!=Structs.PlayerOrientation.Left)
						SetSpriteLeft ();
					}
					else
					{
						if(orientation!=Structs.PlayerOrientation.Right)
							SetSpriteRight();
					}
				}
				else
				{
					if(State!=Structs.PlayerState.Idle)
					AnimateIdle();
					velocityFinal	= Vector3.zero;
				}
			}
				}
					
					// Runs in every state, not only Idle or Swiming. From rest toward (50, 0, 0)
					// with a 0.02 step, the lerp moves velocityActual to (1, 0, 0), so with Speed
					// 10 the velocity change added is (0.2, 0, 0).
					velocityActual = Vector3.Lerp(velocityActual, velocityFinal + velocityExtra, Time.deltaTime);
					Vector3 velocity = velocityActual*Time.deltaTime*this.Speed;
			
					this.rigidbody.AddForce(velocity,ForceMode.VelocityChange);
	}

	/// <summary>
	/// The extra velocity accumulates and is never cleared by StopMovement, so repeated calls add
	/// up.
	/// </summary>
	public void AddVelocityExtra(Vector3 vel)
	{
		velocityExtra += vel;
	}
	
	void OnTriggerStay (Collider other)
	{
		// Switches are matched by any name containing the text, conches only by the exact name.
		if (other.name.Contains("Toggle"))
		{
			overObjectType	= Structs.PlayerOverObject.Switch;
			this.overObject	= other.gameObject;
		}
		else if (other.name.Equals("Conch"))
		{
			overObjectType	= Structs.PlayerOverObject.Conch;
			this.overObject	= other.gameObject;
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		// Clears the type for whichever collider leaves, while overObject keeps its last
		// reference.
		overObjectType	= Structs.PlayerOverObject.Nothing;
	}
	
	public void SetTargetPoint(Vector3 target)
	{
		this.targetPosition	= target;
		pezioPosition	= Camera.main.WorldToScreenPoint(this.transform.position);
		// targetPosition is taken as a screen point, since it is measured against the fish's
		// screen position.
		targetDirection	= (targetPosition-pezioPosition).normalized;
	}

	public void DoDamage(AudioClip clip = null){
		
		// While the blink from an earlier hit runs, every damage call is ignored.
		if(!isFlashing){
		if (clip != null)
			this.gameManager.SoundManager.PlayClip(clip, false);
		if(this.listLittleFish.Count > 0 )
		{
		// Each hit costs the first fish in the list; the game only ends once the list is empty.
		this.listLittleFish[0].DeadFish();
			this.StartCoroutine(ActivateFlash());
		}
		else
		{
			this.gameManager.GameplayDirector.GameOver();
			State = Structs.PlayerState.Dead;
			this.spriteAnimator.Play("Dead");
		}
			}
	}
	
	public void DoDamageOstra()
	{
		if(!isFlashing){
	if (this.listLittleFish.Count == 0)
	{
		// Only on a fatal hit are the sprite components removed before DoDamage runs.
		GameObject.Destroy(this.spriteAnimator);
		GameObject.Destroy(this.sprite);
	}
		DoDamage(SoundsBank.Instance.Ouch);
			}
	}
	
	/// <summary>
	/// ColorOut and ColorIn each start the other when done, so the tint keeps pulsing between the
	/// given colour and white.
	/// </summary>
	public IEnumerator ColorOut (tk2dSprite sprite, float time, Color color)
	{
		
		float originalTime	= time;
		Color fromColor	= sprite.color;
		while(time>=0)
		{
			time	-= Time.deltaTime;
			sprite.color	= Color.Lerp(color, fromColor, time/originalTime);
			yield return null;
		}
		StartCoroutine(ColorIn(sprite, originalTime, color));
	}
	
	public IEnumerator ColorIn (tk2dSprite sprite, float time, Color color)
	{
		float originalTime	= time;
		Color fromColor	= sprite.color;
		while(time>=0)
		{
			time	-= Time.deltaTime;
			sprite.color	= Color.Lerp(Color.white, fromColor, time/originalTime);
			yield return null;
		}
		StartCoroutine(ColorOut(sprite, originalTime, color));
	}

	public void AddPlacton()
	{
		// Each pickup adds 10, so from zero the tenth pickup crosses 100; the flag lets the scale
		// tween and the colour cycle start only once.
		gameManager.GameplayDirector.PlactonRecolected += 10;
		
		if(!isPlactonAffected && gameManager.GameplayDirector.PlactonRecolected >= 100)
		{
		this.isPlactonAffected = true;
			TweenScale Scale = spriteAnimator.GetComponent<TweenScale>();
			Scale.enabled = true;
		StartCoroutine(ColorOut(sprite,0.7f,new Color(0f, 1f, 0.5f,1f)));
		}
	}
	
	public void AddToxic()
	{
		// After the plankton threshold, toxic pickups add 50 to the counter instead of dealing
		// damage.
		if(isPlactonAffected)
		{
		gameManager.GameplayDirector.PlactonRecolected += 50;
		Instantiate(ParticlesBank.Instance.PickupPlacton, transform.position, Quaternion.identity);
		SoundManager.Instance.PlaySound(SoundsBank.Instance.PickPlacton, false, 1f);
		}
		else
		{
		Instantiate(ParticlesBank.Instance.PickupPollution, transform.position, Quaternion.identity);
		SoundManager.Instance.PlaySound(SoundsBank.Instance.PickPollution, false, 1f);
		DoDamage(SoundsBank.Instance.Ouch);
		}
	}
	
	public void ActivateClock(float time)
	{
		// One clock instance is reused; later calls only reset its time.
		if (this.Clock == null)
		{
			Clock	= Instantiate(ClockPrefab,Vector3.zero, Quaternion.identity) as Clock;
		}	
		
		this.Clock.timeToComplete	= time;
	}

	public void PlayerAction()
	{
		if (State != Structs.PlayerState.Dead)
		{
		// The conch toggles: it turns protection on unless the player is already protected, in
		// which case it turns it off.
		if (overObjectType == Structs.PlayerOverObject.Conch && State != Structs.PlayerState.ConchProtected)
		{
			overObject.SendMessage("ActivateProtection");
		}
		else if (overObjectType == Structs.PlayerOverObject.Conch && State == Structs.PlayerState.ConchProtected)
		{
			overObject.SendMessage("DesactivateProtection");
		}
		else if (overObjectType == Structs.PlayerOverObject.Switch)
		{
			overObject.SendMessage("ActivateDoor");
		}
		else if (overObjectType == Structs.PlayerOverObject.Nothing)
		{
			
		}
		}
	}
	
	public void EnterEndDoor(Transform door)
	{
		this.spriteAnimator.Play("EnterDoor");
		State = Structs.PlayerState.EnterDoor;
		// Player scaling runs 6 seconds against a 3 second move; the fish use 8 and 5.
		iTween.ScaleTo(gameObject,new Vector3(0.1f,0.1f,0.1f),6);
		iTween.MoveTo(gameObject,door.position,3);
		if(orientation == Structs.PlayerOrientation.Right)
		{
			// The target rotation depends on facing, 0 for right and 180 degrees for left.
			iTween.RotateTo(gameObject, Vector3.zero, 3f);
		}
		else
		{
			iTween.RotateTo(gameObject,new Vector3(0,0,180f), 3f);
		}
		StartCoroutine(this.gameManager.FadeOut(sprite,4,false));
		
		foreach(LittleFish fish in listLittleFish)
		{
			iTween.ScaleTo(fish.gameObject, new Vector3(0.1f,0.1f,0.1f),8);
			iTween.MoveTo(fish.gameObject, door.position, 5);
			if(orientation == Structs.PlayerOrientation.Right)
			{
				iTween.RotateTo(fish.gameObject, Vector3.zero, 5f);
			}
			else
			{
				iTween.RotateTo(fish.gameObject,new Vector3(0,0,180f), 5f);
			}
			// The fish's animation clip name is its object name with "Enter" appended.
			fish.animatorFish.Play(fish.gameObject.name + "Enter");
			StartCoroutine(this.gameManager.FadeOut(fish.spriteFish,6,false));
		}
	}
	
	IEnumerator ActivateFlash()
	{
		this.isFlashing	= true;
		float t	= 0;
		int times	= 0;
		bool transp	= true;
		// Ten toggles, each after just over 0.3 seconds, start with a fade out and end with a fade
		// in, so damage is blocked for about three seconds.
		while (times < 10)
		{
			while(t <= 0.3)
			{
				t	+= Time.deltaTime;
				yield return null;
			}			
			times++;			
			t	= 0;
			
			if (transp)
			{
			StartCoroutine(gameManager.FadeOut(sprite, 0.2f,false));
				}
			else
			{
				StartCoroutine(gameManager.FadeIn(sprite, 0.2f));
			}
			
			transp	= !transp;
		}
		this.isFlashing	= false;
	}
	
	public void AnimateIdle()
	{
		
		this.State	= Structs.PlayerState.Idle;
		spriteAnimator.Play("Idle");
	}
	
	public void AnimateSwim()
	{
		this.State	= Structs.PlayerState.Swiming;
		this.spriteAnimator.Play("Swim");
	}
	
	public void AnimateDead()
	{
		this.State	= Structs.PlayerState.Dead;
		this.spriteAnimator.Play("Dead");
	}
	
	public void SetSpriteLeft()
	{
		// Facing left rotates the fish near 180 degrees, so flipping the sprite vertically keeps
		// it upright.
		sprite.FlipY	= true;
		orientation	= Structs.PlayerOrientation.Left;
	}
	
	public void SetSpriteRight()
	{
		sprite.FlipY	= false;
		orientation	= Structs.PlayerOrientation.Right;
	}
	
	public void StopMovement ()
	{
		// velocityExtra is kept, so drift from it resumes on the next step.
		velocityActual	= Vector3.zero;
		velocityFinal	= Vector3.zero;
	}
	
	public bool IsPressed 
	{
		get
		{
			return isPressed;
		}
		set
		{
			isPressed	= value;
		}
	}
	
}
