using UnityEngine;

/// <summary>
/// Base of the panels that show a level: the level chosen and its best score.
/// </summary>
public class PanelLevelManager : MonoBehaviour {
	protected GameManager gameManager;
	public GameObject YourScore;
	public UILabel LabelScore;
	public Structs.Level LevelSelected;

	public virtual void ShowPanel(Structs.Level level)
	{
		gameManager = GameManager.Instance;
		LevelSelected = level;
		gameObject.SetActive(true);
		// Alpha is reset to 0 so the fade always starts from transparent.
		gameObject.GetComponent<UIPanel>().alpha = 0;
		TweenAlpha.Begin(gameObject, 0.3f, 1f);
		LabelScore.text = level.numBestPoints.ToString();
	}
}
