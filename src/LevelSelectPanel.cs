/*
 * Shows the level panel with the level's Facebook scores and a play button, and on play stores the
 * chosen level, sets SceneToLoad to its scene and fades out to LoadScene.
 */
using UnityEngine;

public class LevelSelectPanel : PanelLevelManager {
    public PanelScoresFacebook PanelScoresFacebook;
    public GameObject ButtonPlay;

    public override void ShowPanel(Structs.Level level)
    {
        base.ShowPanel(level);
        PanelScoresFacebook.ShowScores(level);
        ButtonPlay.SetActive(true);
        YourScore.SetActive(false);
    }

    public void OnPlay()
    {
        gameManager.CurrentLevel = LevelSelected;
        gameManager.SceneToLoad = "Level_" + LevelSelected.numLevel;
        CameraFade.StartAlphaFade(Color.black, false, 0.3f, 0, () =>
        {
            Application.LoadLevel("LoadScene");
        });
        // Fades every channel playing the menu clip to silence over 0.2 seconds, and the sound
        // manager then stops it.
        SoundManager.Instance.SetVolume(SoundsBank.Instance.MainMenu, 0, 0.2f);        
	}

    public void ClosePanel()
    {
        TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.3f, 0);
        ta.eventReceiver = gameObject;
        // The tween calls the method by name when it finishes, so renaming DesactivePanel breaks
        // the close.
        ta.callWhenFinished = "DesactivePanel";
    }

    private void DesactivePanel()
    {
        this.gameObject.SetActive(false);
	}
}
