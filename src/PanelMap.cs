/*
 * Holds the MapSelectLevel that SelectLevelScene builds under the map panel.
 */
using UnityEngine;

public class PanelMap : MonoBehaviour {
	public MapSelectLevel mapSelectLevel;
}
