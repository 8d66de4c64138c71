/*
 * Scrolls this renderer's texture opposite to the camera's direction of travel. It moves at
 * ScrollSpeed units per second, whatever distance the camera covered.
 */
using UnityEngine;

public class ParallaxScroll : MonoBehaviour {

	public float ScrollSpeed;
	private Transform mainCamera;
	private Vector3 previousCameraPosition;
	private Vector2 newOffset; 

	// Use this for initialization
	private void Start () {
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
		previousCameraPosition = mainCamera.position;
	}

	// Update is called once per frame
	private void LateUpdate () {
		float dist = (previousCameraPosition - mainCamera.position).magnitude;
		
		// Below 0.05 the stored position is not updated, so slow drift builds up until it crosses
		// the threshold.
		if(dist >= 0.05)
		{
							
			Vector3 speedVector = (previousCameraPosition - mainCamera.position).normalized;
			newOffset.x += Time.deltaTime * -(speedVector.x * ScrollSpeed);
			newOffset.y += Time.deltaTime * -(speedVector.y * ScrollSpeed);

			renderer.material.mainTextureOffset = newOffset;

			previousCameraPosition = mainCamera.position;
		}
	}
}
