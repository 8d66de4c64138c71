/*
 * Moves the camera each frame during play so the player drifts toward the centre of the view.
 * SmoothDamp eases the motion, and then x and y are either clamped to the bound fields or pinned
 * at 0 when FixedCamera is set.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public bool FixedCamera;
	private GameManager gameManager;
	private Transform playerPosition;   
	public float DampTime = 0.4f;

	public float LeftBound = 10.0f;
	public float RightBound = 10.0f;
	public float TopBound = 10.0f;
	public float BottomBound = 10.0f;
	/// <summary>
	/// This is SmoothDamp's running velocity, and it must persist between frames for the easing to
	/// carry over.
	/// </summary>
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	private void Start () {
		gameManager = GameManager.Instance;
		playerPosition = GameObject.FindGameObjectWithTag("Player").transform;
	}

	// Update is called once per frame
	private void Update () 
	{

		if(gameManager.GameState == Structs.GameState.Play)
		{
			
			var point = camera.WorldToViewportPoint(playerPosition.position);
			// This is the offset from the world point at the screen centre, taken at the player's
			// depth, to the player; adding it to the camera position would centre the player.
			var delta = playerPosition.position - camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
			var destination = transform.position + delta;
			var position = Vector3.SmoothDamp(transform.position, destination, ref velocity, DampTime);

			//Bounds check
			if (!FixedCamera)
			{
				// LeftBound and BottomBound act as minimums and RightBound and TopBound as
				// maximums; with the default 10 for all four, x and y both stay at 10.
				if(position.x < LeftBound)
				{
					position.x = LeftBound;
				}
				else if(position.x > RightBound)
				{
					position.x = RightBound;
				}
				
				if(position.y < BottomBound)
				{
					position.y = BottomBound;
				}
				else if(position.y > TopBound)
				{
					position.y = TopBound;
				}
			}
			else
			{
				position.x = 0;
				position.y = 0;
			}
		
			transform.position = position;
		}
	}
}
