/*
 * Damages the player each time the player collides with the spike.
 */
using UnityEngine;

public class Spike : MonoBehaviour {

	
	void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.CompareTag("Player")) {
			GameManager.Instance.GameplayDirector.PlayerManager.DoDamage();
		}
	}
}
