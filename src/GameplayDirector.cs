/*
 * Runs one play session of a level. On Awake it registers itself with the shared GameManager,
 * fades in from black, sets up ambient light, ads and music, and switches time and state back to
 * normal play. It then finds the HUD, the player and the start and end markers by tag, and puts
 * the player on the start marker. During play, Escape asks the HUD to pause, and AddFish and
 * RemoveFish keep the fish counter and the player's fish list in step. GameOver and LevelEnded
 * save progress to PlayerPrefs and hand control to the HUD panels.
 */
using UnityEngine;
using Structs;
using System;

public class GameplayDirector : MonoBehaviour 
{
	private GameManager gameManager;
	private SoundManager soundManager;
	private GameplayHUDDirector gameplayHUDDirector;
	private PlayerManager playerManager;
	
	private GameObject StartPosition;
	private GameObject EndPosition;	
	
	public int FishesRecolected = 0;
	public int PlactonRecolected = 0;
	public int UglyFishFollowing = 0;
	
	public bool IsResetAmbientLight = false;
	public Color ambientColor;
	
	// Use this for initialization
	void Awake () 
	{
		//Set instances
		this.gameManager = GameManager.Instance;
		// Registering here lets other objects reach this director through GameManager, as
		// GameplayHUDDirector.OnPlayerAction does.
		this.gameManager.GameplayDirector = this;
		this.soundManager = SoundManager.Instance;
		
		CameraFade.StartAlphaFade(Color.black, true, 0.3f, 0f, () => {});
		
		if(IsResetAmbientLight)
			RenderSettings.ambientLight = ambientColor;
		
		if(gameManager.IsEnableAds)
			MoPubAndroid.createBanner("YOUR_MOPUB_AD_UNIT_ID", MoPubAdPlacement.TopRight);
		
		if(SoundsBank.Instance != null)
    			this.soundManager.PlayMusic(SoundsBank.Instance.MainTheme, true, 0.7f);
		
		// Time scale is put back to normal speed on every scene start, whatever value it held
		// before.
		Time.timeScale = 1f;
		this.gameManager.GameState = GameState.Play;
		// SetComponents must run before the next line, because playerManager and StartPosition
		// stay null until it fills them.
		this.SetComponents();
		this.playerManager.transform.position = StartPosition.transform.position;
		FishesRecolected = 0;
		PlactonRecolected = 0;
	} 
	
	// Update is called once per frame
	void Update () 
	{
		// Escape only pauses while in Play, and OnPause checks the same state again.
		if(gameManager.GameState == GameState.Play && Input.GetKeyDown(KeyCode.Escape)) 
        {
            this.gameplayHUDDirector.OnPause();
        }
	}
	
	
	private void SetComponents()
	{
		// Each tag must exist in the scene; FindGameObjectWithTag returns null for a missing tag,
		// and the chained GetComponent call then throws.
		this.gameplayHUDDirector = GameObject.FindGameObjectWithTag("UI").GetComponent<GameplayHUDDirector>();
		this.playerManager = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
		this.StartPosition = GameObject.FindGameObjectWithTag("StartPosition");
		this.EndPosition = GameObject.FindGameObjectWithTag("EndPosition");
	}
	
	public void GameOver(){
		gameManager.GameState = GameState.GameOver;
		PlayerPrefs.SetFloat("LightPercent",gameManager.LightPercentTotal);
		gameplayHUDDirector.OnGameOver();
	}
	
	public void LevelEnded(){

		PlayerPrefs.SetFloat("LightPercent",gameManager.LightPercentTotal);
		
		// The score is plankton times fish, so 12 plankton and 3 fish give 36 points, and zero of
		// either gives 0.
		int points = PlactonRecolected * FishesRecolected;
		// The fish record uses <=, so an equal count is saved again, while the best score only
		// changes on a strict improvement.
		if(gameManager.CurrentLevel.numFishesGet <= FishesRecolected)
		{
			gameManager.CurrentLevel.numFishesGet = FishesRecolected;
			PlayerPrefs.SetInt("Level_NumFishesGet_" + gameManager.CurrentLevel.numLevel, FishesRecolected);
		}
		if(gameManager.CurrentLevel.numBestPoints < points)
		{
			gameManager.CurrentLevel.numBestPoints = points;
			PlayerPrefs.SetInt("Level_BestScore_" + gameManager.CurrentLevel.numLevel, points);
		}
		
		// Stars come from the stored best, not this run: with thresholds 100 and 50 and a best of
		// 60, a run scoring 10 still leaves 2 stars.
		if(gameManager.CurrentLevel.numBestPoints >= gameManager.CurrentLevel.points3Stars)
			gameManager.CurrentLevel.starsGet = 3;
		else if(gameManager.CurrentLevel.numBestPoints >= gameManager.CurrentLevel.points2Stars)
			gameManager.CurrentLevel.starsGet = 2;
		else if(gameManager.CurrentLevel.numBestPoints > 0)
			gameManager.CurrentLevel.starsGet = 1;
		else
			gameManager.CurrentLevel.starsGet = 0;
		// Once passed, a level stays passed; a new run only counts as a pass when it scores above
		// zero.
		gameManager.CurrentLevel.IsPassed = gameManager.CurrentLevel.IsPassed || (points > 0);
		if(gameManager.CurrentLevel.IsPassed)
		{
			PlayerPrefs.SetInt("Level_Passed_" + gameManager.CurrentLevel.numLevel, 1);
			if(gameManager.listLevels != null && gameManager.CurrentLevel.numLevel > 0)
			{
				// numLevel is 1-based, so this level sits at index n-1 and the next one at index
				// n; the Count check stops unlocking past the last level.
				gameManager.listLevels[gameManager.CurrentLevel.numLevel - 1] = gameManager.CurrentLevel;
				if(gameManager.CurrentLevel.numLevel < gameManager.listLevels.Count)
				{
					Level level_next = gameManager.listLevels[gameManager.CurrentLevel.numLevel];
					level_next.IsActive = true;
					gameManager.listLevels[gameManager.CurrentLevel.numLevel] = level_next;
				}
			}
			
			if(gameManager.CurrentLevel.numLevel == 3)
				GiftizBinding.missionComplete();
		}
		// Points go into the plankton total on every level end, whether or not they beat the best.
		gameManager.TotalPlacton += points;
		PlayerPrefs.SetInt("TotalPlacton", gameManager.TotalPlacton);
		
		gameManager.RecountStars();
		
		GameObject.FindGameObjectWithTag("InputCollider").GetComponent<JoystickCircle>().isActive = false;
		
		gameManager.GameState = GameState.LevelEnded;
		
		// The stored best values are submitted, not the raw numbers from this run.
		StartCoroutine(gameManager.SubmitLevel(gameManager.CurrentLevel.numLevel, gameManager.CurrentLevel.numFishesGet, gameManager.CurrentLevel.numBestPoints));
		
		gameplayHUDDirector.OnGameEnded();
	}
	
	public void AddFish(LittleFish fish)
	{
		FishesRecolected++;
		// The counter and the player's list change together, so FishesRecolected matches the list
		// length only if every add and remove goes through these two methods.
		playerManager.listLittleFish.Add(fish);
	}
	
	public void RemoveFish(LittleFish fish)
	{
		FishesRecolected--;
		playerManager.listLittleFish.Remove(fish);
	}
	
	
	
	
	#region PROPERTIES
	
	public GameplayHUDDirector GameplayHUDDirector	
	{
		get	{ return gameplayHUDDirector; }
		set	{ gameplayHUDDirector = value; }
	}
	
	public PlayerManager PlayerManager	
	{
		get	{ return playerManager; }
		set	{ playerManager = value; }
	}
	
	#endregion PROPERTIES
	
}
