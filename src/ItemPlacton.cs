/*
 * A pickup that, when the player enters its trigger, adds a placton to the player and destroys
 * itself.
 */
using UnityEngine;

public class ItemPlacton : MonoBehaviour {
	
	private GameManager gameManager;

	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			gameManager.GameplayDirector.PlayerManager.AddPlacton();
			Destroy(gameObject);
			// These lines still run after Destroy, because Destroy takes effect at the end of the
			// frame.
			Instantiate(ParticlesBank.Instance.PickupPlacton, transform.position, Quaternion.identity);
			SoundManager.Instance.PlaySound(SoundsBank.Instance.PickPlacton);
		}
	}
}
