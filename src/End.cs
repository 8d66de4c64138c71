/*
 * Ends the level when the player enters its trigger. It sets the game state to LevelEnded, plays
 * the end sound and sends the player into CenterDoor. It then plays the door animation and
 * notifies the gameplay director.
 */
using UnityEngine;

public class End : MonoBehaviour {

	private GameManager gameManager;
	private tk2dSpriteAnimator animator;
	
	public GameObject CenterDoor;
	
	// Use this for initialization
	void Start () {
		
		gameManager = GameManager.Instance;
		animator = GetComponent<tk2dSpriteAnimator>();
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			gameManager.GameState = Structs.GameState.LevelEnded;
			SoundManager.Instance.PlaySound(SoundsBank.Instance.EndLevel);
			gameManager.GameplayDirector.PlayerManager.EnterEndDoor(CenterDoor.transform);
			animator.Play("DoorEnd");
			gameManager.GameplayDirector.LevelEnded();
		}
	}
}
