using System;
using UnityEngine;

/// <summary>
/// Shows the collected plankton and fish counts and their product as the score at the end of a
/// level. It offers moving to the next level, replaying the current one or returning to level
/// select.
/// </summary>
public class LevelEndPanel : PanelLevelManager {

	public GameObject ButtonMenu;
	public GameObject ButtonRepeat;
	public UILabel LabelPlacton;
	public UILabel LabelFishes;

	public override void ShowPanel(Structs.Level level)
	{
		base.ShowPanel(level);
		ButtonMenu.SetActive(true);
		ButtonRepeat.SetActive(true);
		YourScore.SetActive(true);
		LabelPlacton.text = gameManager.GameplayDirector.PlactonRecolected.ToString();
		LabelFishes.text = gameManager.GameplayDirector.FishesRecolected.ToString();
		// The score is the product of the two counts, so 12 plankton and 3 fish give 36, and no
		// fish gives 0.
		LabelScore.text = (gameManager.GameplayDirector.PlactonRecolected * gameManager.GameplayDirector.FishesRecolected).ToString();
	}
	public void OnContinue()
	{
		// The scene name must be Level_ followed by an integer or int.Parse throws; for example,
		// Level_3 gives 3, so num is 4.
		string numLevel = Application.loadedLevelName.Replace("Level_", string.Empty);
		int num = int.Parse(numLevel) + 1;
		if(num > gameManager.listLevels.Count)
		{
			// After the last level there is no next one: back to the map.
			OnMenu();
			return;
		}
		// listLevels is zero-based and num is at most its Count here, so level 4 is entry 3.
		gameManager.CurrentLevel = gameManager.listLevels[num - 1];
		gameManager.SceneToLoad = "Level_" + (num);
		CameraFade.StartAlphaFade(Color.black, false, 0.3f, 0 ,() => { Application.LoadLevel("LoadScene"); });
	}

	public void OnRepeat()
	{
		SoundManager.Instance.SetVolumeAll(0);
		// This reloads the scene directly, without the fade and LoadScene step used by the other
		// buttons.
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void OnMenu()
	{
		gameManager.GameState = Structs.GameState.SelectLevel;
		gameManager.SceneToLoad = "SelectLevelScene";
		CameraFade.StartAlphaFade(Color.black, false, 0.3f, 0 ,() => { Application.LoadLevel("LoadScene"); });
		SoundManager.Instance.SetVolumeAll(0);
	}
}
