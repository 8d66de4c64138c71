/*
 * Shows a countdown that follows the player 13 units to its left. When the remaining time drops
 * below zero, the clock destroys its own object.
 */
using UnityEngine;

public class Clock : MonoBehaviour {

	private GameManager gameManager;
	
	public tk2dTextMesh timeText;
	public float timeToComplete;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = gameManager.GameplayDirector.PlayerManager.transform.position;
		pos -= new Vector3(13f, 0, 0);
		transform.position = pos;
		// The text is set before the decrement, so 2.6 seconds left displays as 3.
		timeText.text = Mathf.RoundToInt(timeToComplete).ToString();
		timeToComplete -= Time.deltaTime;
		if (timeToComplete < 0) {
			Destroy(gameObject);
		}
	}
}
