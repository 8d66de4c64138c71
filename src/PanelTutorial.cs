/*
 * Hides the tutorial panel when it is clicked.
 */
using UnityEngine;

public class PanelTutorial : MonoBehaviour {
	public void OnClick()
	{
		gameObject.SetActive(false);
	}
}
