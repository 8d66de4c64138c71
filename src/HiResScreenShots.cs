/*
 * Each time K is pressed, saves a PNG screenshot into the configured directory, named with the
 * current date and time and enlarged by the SuperSize factor.
 */
using UnityEngine;

public class HiResScreenShots : MonoBehaviour {
	public int resWidth = 4096;
	public int resHeight = 2232;
	
	public int SuperSize;
	public string directory;
	
	void Update() {
		if (Input.GetKeyDown("k")) {
			Application.CaptureScreenshot(directory + "/screen" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png", SuperSize);
		}
	}
}
