/*
 * Handles the retry and exit buttons of the game-over screen. Each stores the scene to load in
 * GameManager, fades to black over 0.3 seconds, loads LoadScene when the fade ends and sets every
 * sound volume to 0.
 */
using UnityEngine;

public class GameOverPanel : MonoBehaviour {

	private GameManager gameManager;

	// Use this for initialization
	private void Start () {
		gameManager = GameManager.Instance;
	}

	public void OnRetry()
	{
		gameManager.SceneToLoad = Application.loadedLevelName;
		CameraFade.StartAlphaFade(Color.black, false, 0.3f, 0 ,() => { Application.LoadLevel("LoadScene"); });
		SoundManager.Instance.SetVolumeAll(0);
	}

	public void OnExit()
	{
		gameManager.GameState = Structs.GameState.SelectLevel;
		gameManager.SceneToLoad = "SelectLevelScene";
		CameraFade.StartAlphaFade(Color.black, false, 0.3f, 0 ,() => { Application.LoadLevel("LoadScene"); });
		SoundManager.Instance.SetVolumeAll(0);
	}
}
