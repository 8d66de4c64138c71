/*
 * A spear that hurts on contact. The player takes damage with the Ouch sound. An UglyEnemy or
 * LittleFish is killed through its DeadFish, and only the UglyEnemy case also plays Ouch2 here.
 */
using UnityEngine;

public class Lanza : MonoBehaviour {

	private GameManager gameManager;
		
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
	}
		
	// Update is called once per frame
	void Update () {
	
	}
		
	void OnCollisionEnter(Collision other) {
		if(other.gameObject.CompareTag("Player")) {
			gameManager.GameplayDirector.PlayerManager.DoDamage(SoundsBank.Instance.Ouch);
		} else if (other.gameObject.CompareTag("UglyEnemy")) {
			other.gameObject.GetComponent<UglyFish>().DeadFish();
			gameManager.SoundManager.PlayClip(SoundsBank.Instance.Ouch2);
		} else if (other.gameObject.CompareTag("LittleFish")) {
			other.gameObject.GetComponent<LittleFish>().DeadFish();
		}
	}
}
