/*
 * Writes GameManager's battery count into the level map's battery label.
 */
using UnityEngine;

public class SelectLevelPanel : MonoBehaviour {
	public UILabel LabelBatteries;

	public void UpdateLabelBatteries()
	{
		LabelBatteries.text = GameManager.Instance.NumBateries.ToString();
	}
}
