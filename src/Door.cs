/*
 * A wall that opens by fading out and disabling its collider, and closes by fading back in with a
 * sound. When WithTime is set, opening also starts the player's clock for TimeToClose seconds, and
 * Update closes the door once that time has passed. The player entering the door's trigger clears
 * WithTime, which stops the timed close.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour {

	private GameManager gameManager;
	
	private float TimeToCloseActual;
	public bool IsOpen;
	public bool WithTime;
	public float TimeToClose;
	public tk2dSprite Wall;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
		IsOpen = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (IsOpen && WithTime)
		{
			TimeToCloseActual += Time.deltaTime;
			if(TimeToCloseActual > TimeToClose)
			{
				Activate(false);
			}
		}
	}

	public void Activate(bool open) {
		if (open)
			StartCoroutine(FadeOut(Wall, 0));
		else {
			StartCoroutine(FadeIn(Wall, 1));
			SoundManager.Instance.PlaySound(SoundsBank.Instance.CloseDoor);
		}
		IsOpen = open;
		Wall.collider.enabled = !open;
		// The elapsed time is reset on every call, so each reopening gets the full TimeToClose
		// again.
		TimeToCloseActual = 0;
		if (WithTime && open)
			gameManager.GameplayDirector.PlayerManager.ActivateClock(TimeToClose);
	}
	
	private IEnumerator FadeIn(tk2dSprite sprite, float fadeTo) {
		float actual = sprite.color.a;
        yield return null;
        // Alpha rises by 0.05 each frame, so a fade from 0 to 1 takes roughly twenty frames.
        while(actual <= fadeTo) {
			actual += 0.05f;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, actual);
            yield return null;
        }
	}

	private IEnumerator FadeOut(tk2dSprite sprite, float fadeTo) {
		float actual = sprite.color.a;
        yield return null;
        while(actual >= fadeTo) {
			actual -= 0.05f;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, actual);
            yield return null;
        }
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			WithTime = false;
		}
	}
}
