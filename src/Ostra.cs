/*
 * A clam that starts a timer of TimeToClose seconds when the player enters its trigger. When the
 * timer ends, it plays its closing animation and damages the player if the player is still inside.
 * It then disables its collider, so it closes only once.
 */
using UnityEngine;

public class Ostra : MonoBehaviour {

	private GameManager gameManager;
	
	private bool IsPezioOver = false;
	
	public tk2dSpriteAnimator animator;
	public int TimeToClose;
	private float CurrentTimeClose;
	private bool IsActiveClose = false;

	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		if (IsActiveClose) {
			CurrentTimeClose += Time.deltaTime;
			if (CurrentTimeClose >= TimeToClose) {
				ActivateClose();
				IsActiveClose = false;
				collider.enabled = false;
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			IsPezioOver = true;
			// Re-entering before the clam closes restarts the timer from zero.
			CurrentTimeClose = 0f;
			IsActiveClose = true;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.CompareTag("Player")) {
			IsPezioOver = false;
		}
	}
	
	private void ActivateClose() {
		animator.Play("OstraClose");
		if (IsPezioOver) {
			gameManager.GameplayDirector.PlayerManager.DoDamageOstra();
		}
	}

}
