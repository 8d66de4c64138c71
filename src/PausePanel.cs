/*
 * Runs the pause menu. Retry and exit leave the level the same way as the game-over panel, and
 * continue resumes play and hides the Pause panel. The music and sound buttons flip GameManager
 * flags, save them with PlayerPrefsX and refresh the button sprites.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour {

	private GameManager gameManager;
	public UISprite SpriteMusic;
	public UISprite SpriteSound;

	// Use this for initialization
	private void Start () {
		gameManager = GameManager.Instance;
		// This must run after gameManager is set on the line above, because SetButtons reads its
		// flags.
		SetButtons();
	}

	// Update is called once per frame
	private void Update () {
	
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

	public void OnContinue()
	{
		gameManager.GameState = Structs.GameState.Play;
		gameManager.GameplayDirector.GameplayHUDDirector.ActivatePanel("Pause", false);
	}

	public void OnChangeMusic()
	{
		gameManager.IsMusicOn = !gameManager.IsMusicOn;
		PlayerPrefsX.SetBool("MusicIsOn", gameManager.IsMusicOn);
		SetButtons();
		// Music is restarted as a loop at volume 0.8 or stopped at once; the sound toggle only
		// changes its flag and sprite.
		if(gameManager.IsMusicOn)
		{
			gameManager.SoundManager.PlayMusic(SoundsBank.Instance.MainTheme, true , 0.8f);
		}
		else
		{
			gameManager.SoundManager.StopClip(SoundsBank.Instance.MainTheme);
		}
	}

	public void OnChangeSound()
	{
		gameManager.IsSoundOn = !gameManager.IsSoundOn;
		PlayerPrefsX.SetBool("SoundIsOn", gameManager.IsSoundOn);
		SetButtons();
	}

	/// <summary>
	/// Each sprite is chosen from the current flag value, so calling this after any toggle keeps
	/// the buttons in step with the saved settings.
	/// </summary>
	private void SetButtons()
	{
		if(gameManager.IsSoundOn)
		{
			SpriteSound.spriteName = "SoundOn";
		}
		else
		{
			SpriteSound.spriteName = "SoundOff";
		}

		if(gameManager.IsMusicOn)
		{
			SpriteMusic.spriteName = "MusicOn";
		}
		else
		{
			SpriteMusic.spriteName = "MusicOff";
		}
	}

}
