using UnityEngine;

public class RotateSprite : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins about local Z at 3 per second, scaled by frame time so it does not depend on frame
		// rate.
		transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * 3f);
	}
}
