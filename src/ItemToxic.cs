using UnityEngine;

public class ItemToxic : MonoBehaviour {
	
	private GameManager gameManager;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Touching it gives the player toxin and removes the item.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			gameManager.GameplayDirector.PlayerManager.AddToxic();
			GameObject.Destroy(this.gameObject);
		}
	}
}
