/*
 * Forwards finger gestures to the player: down, up and drag pass the screen position as the target
 * point, IsPressed stays true from down until up, and a tap triggers the player's action.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

	private GameManager gameManager;
	private PlayerManager playerManager;

	// Use this for initialization
	private void Start()
	{
		gameManager = GameManager.Instance;
		// This is read only once, so if it is null here the finger handlers do nothing for the
		// rest of this object's life.
		playerManager = gameManager.GameplayDirector.PlayerManager;
	}

	void OnFingerDown(FingerDownEvent gesture)
	{
		if(playerManager != null)
		{
			playerManager.SetTargetPoint(gesture.Position);
			playerManager.IsPressed = true;
		}
	}

	void OnFingerUp(FingerUpEvent gesture)
	{
		if(playerManager != null)
		{
			playerManager.SetTargetPoint(gesture.Position);
			playerManager.IsPressed = false;
		}
	}

	void OnDrag(DragGesture gesture)
	{
		if(playerManager != null)
		{
			playerManager.SetTargetPoint(gesture.Position);
		}
	}

	void OnTap(TapGesture gesture)
	{
		gameManager.GameplayDirector.PlayerManager.PlayerAction();
	}
}
