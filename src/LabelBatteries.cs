/*
 * Shows the current GameManager battery count on this object's label every frame, after Update has
 * had the chance to add a refilled battery.
 */
using UnityEngine;

public class LabelBatteries : MonoBehaviour {
	private UILabel label;
	
	// Use this for initialization
	void Start () {
		label = GetComponent<UILabel>();
	}
	
	void LateUpdate () {
		label.text = GameManager.Instance.NumBateries.ToString();
	}
}
