/*
 * Drives the main menu buttons and merges online progress into local data. Start shows the login
 * button, or runs FacebookInit straight away when already logged in. Update mirrors the gift
 * button state into its sprite. Login waits until initialisation finishes and then runs
 * FacebookInit. Once per GameManager lifetime, FacebookInit saves the user, fetches the picture,
 * downloads high scores and the battery count, and merges them into GameManager's level list and
 * PlayerPrefs before fading out the connecting panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Structs;
using Facebook.MiniJSON;


public class MainMenuManager : MonoBehaviour 
{
	private GameManager gameManager;
	private SoundManager soundManager;
	
	public UITexture Background;
	public UISprite Tittle;
	public GameObject ButtonPlay;
	public GameObject ButtonFacebook;
	
	public GameObject ButtonGift;
	public UISprite SpriteGift;
	public UIRoot Root;
	
	
	
	// Use this for initialization
	void Start () 
	{
		this.gameManager = GameManager.Instance;
		this.soundManager = SoundManager.Instance;
		
		if(!FacebookManager.IsLogin)
		{
			ButtonFacebook.SetActive(true);
		}
		else
		{
			ButtonFacebook.SetActive(false);
			StartCoroutine(FacebookInit());
		}
		
		// The gift button is shown only when running on Android.
		ButtonGift.SetActive(Application.platform == RuntimePlatform.Android);
	}
	
	void Update(){
		// Any state not listed leaves the sprite as it was.
		switch(GiftizBinding.giftizButtonState){
			case GiftizBinding.GiftizButtonState.Empty:
				SpriteGift.spriteName = string.Empty;
				break;
			case GiftizBinding.GiftizButtonState.Normal:
				SpriteGift.spriteName = "giftiz_logo";
				break;
			case GiftizBinding.GiftizButtonState.Badge:
				SpriteGift.spriteName = "giftiz_logo_badge";
				break;
			case GiftizBinding.GiftizButtonState.Attention:
				SpriteGift.spriteName = "giftiz_logo_warning";
				break;
		}
	}
	
	public void OnReset()
	{
		// Deletes every PlayerPrefs key, including the level records and totals written by
		// GameplayDirector.
		PlayerPrefs.DeleteAll();
	}
	
	public void GoPlay()
	{
		this.gameManager.GameState = GameState.SelectLevel;
		// The target scene is only recorded in GameManager; the intermediate LoadScene is what
		// gets loaded, after the fade-out finishes.
		this.gameManager.SceneToLoad = "SelectLevelScene";
		CameraFade.StartAlphaFade(Color.black, false, 0.3f, 0f, () => { 
			Application.LoadLevel("LoadScene"); 	
		});
	}
	
	public void OnGift(){
		GiftizBinding.buttonClicked();
	}
	
	public void OnLoginFacebook()
	{
		FacebookManager.Login();
		StartCoroutine(WaitFacebook());
	}
	
	IEnumerator WaitFacebook()
	{
		// Yields one frame before checking, so the connecting panel appears only if initialisation
		// has not finished by the next frame.
		yield return null;
		
		if(!FacebookManager.IsInitOk)
		{
			gameManager.MainMenuDirector.ConnectingFacebookPanel.SetActive(true);
			TweenAlpha.Begin(gameManager.MainMenuDirector.ConnectingFacebookPanel.gameObject, 0.5f, 1f); 
		}
		
		// Polls every frame with no time limit until initialisation succeeds.
		while(!FacebookManager.IsInitOk)
			yield return null;
		
		StartCoroutine(FacebookInit());
	}
	
	IEnumerator FacebookInit()
	{
		StartCoroutine(gameManager.SaveUser());
		
		// IsLoadOnlineData makes the download and merge below happen at most once, even if this
		// coroutine runs again.
		if(!gameManager.IsLoadOnlineData && FacebookManager.IsLogin)
		{
			
			StartCoroutine(FacebookManager.GetPicture(FacebookManager.UserId));
			gameManager.IsLoadOnlineData = true;
			ButtonFacebook.SetActive(false);
			
			bool isActive = true;
			Level level = new Level();
			if(!gameManager.IsLoadScoreUsers)
			{
				
				WWW hs_get = new WWW("https://www.gameservice.example/services/pezio_gethighscores.php?iduser="+FacebookManager.UserId);
				float timeelapsed = 0.0f;
				// Stops waiting after about 10 seconds of summed frame time; isDone is then false
				// and the response is skipped.
				while (!hs_get.isDone) {		
					timeelapsed += Time.deltaTime;
					if(timeelapsed > 10){
						break;
					}
					yield return null;
				}
				
				if(hs_get.error != null)
				{
					Debug.Log("There was an error getting the high score: " + hs_get.error);
				}
				if (hs_get.isDone) {
					
					int num_level = 1;
					
					Dictionary<string,object> responseObject = Json.Deserialize(hs_get.text) as Dictionary<string, object>;
					
					List<object> scores = new List<object>();
					object highscores;
					
					if (responseObject != null && responseObject.TryGetValue ("highscores", out highscores)) {	
						scores = (List<object>) highscores;
						foreach (object s in scores) {	
							
							Dictionary<string,object> score = (Dictionary<string,object>) s;
							
							// Levels below this row's level are marked passed and their local
							// values resubmitted. With rows for levels 1 and 4, num_level is 2
							// after row 1, so row 4 first fills levels 2 and 3.
							while(num_level < int.Parse((string)score["Level"]))
							{
								level = gameManager.listLevels[num_level-1];
								level.IsPassed = true;
								level.IsActive = isActive;
								gameManager.listLevels[num_level-1] = level;
								StartCoroutine(gameManager.SubmitLevel(level.numLevel, level.numFishesGet, level.numBestPoints));
								num_level++;
							}
							
							bool submitOnline = false;
							
							level = gameManager.listLevels[num_level-1];
							
							// For each field the larger value wins; when the local value is larger
							// the level is resubmitted. A server fish count of 0 is never taken.
							if(int.Parse((string)score["Fishes"]) != 0 && int.Parse((string)score["Fishes"]) > level.numFishesGet)
							{
								level.numFishesGet = int.Parse((string)score["Fishes"]);
								PlayerPrefs.SetInt("Level_NumFishesGet_" + level.numLevel, level.numFishesGet);
							}
							else if(int.Parse((string)score["Fishes"]) < level.numFishesGet)
							{
								submitOnline = true;	
							}	
							
							if(int.Parse((string)score["Best_Score"]) > level.numBestPoints)
							{
								level.numBestPoints = int.Parse((string)score["Best_Score"]);
								PlayerPrefs.SetInt("Level_BestScore_" + level.numLevel, level.numBestPoints);
							}
							else if(int.Parse((string)score["Best_Score"]) < level.numBestPoints)
							{
								submitOnline = true;	
							}
							
							// The merged best score is recorded under the user's id in the level's
							// score table.
							level.UserScores[FacebookManager.UserId] = level.numBestPoints;
							level.IsPassed = true;
							level.IsActive = isActive;
							gameManager.listLevels[int.Parse((string)score["Level"])-1] = level;
							
							isActive = level.IsPassed;
							
							if(submitOnline)
								StartCoroutine(gameManager.SubmitLevel(level.numLevel, level.numFishesGet, level.numBestPoints));
							
							num_level++;
						}
						// After the last row, num_level is one past that row's level, and
						// decrementing it gives the 0-based index of the next level. For a last
						// row of level 4, num_level goes 5 then 4, and index 4 is level 5, which
						// is unlocked if it exists.
						num_level--;
						if(num_level < gameManager.listLevels.Count)
						{
							level = gameManager.listLevels[num_level];
							level.IsActive = isActive;
							gameManager.listLevels[num_level] = level;
						}
						
						gameManager.IsLoadScoreUsers = true;
					}
				}
				
				var field ="batteries_android";
				hs_get = new WWW("https://www.gameservice.example/services/pezio_getbatteries.php?iduser="+FacebookManager.UserId+"&field="+field);
				Debug.Log("https://www.gameservice.example/services/pezio_getbatteries.php?iduser="+FacebookManager.UserId+"&field="+field);
				timeelapsed = 0.0f;
				while (!hs_get.isDone) {		
					timeelapsed += Time.deltaTime;
					if(timeelapsed > 10){
						break;
					}
					yield return null;
				}
				
				if(hs_get.error != null)
				{
					Debug.Log("There was an error getting the high score: " + hs_get.error);
				}
				if (hs_get.isDone) {
					
					Dictionary<string,object> responseObject = Json.Deserialize(hs_get.text) as Dictionary<string, object>;
					var bats = 0;
					object res;
					if (responseObject != null && responseObject.TryGetValue (field, out res)) {	
						bats = int.Parse((string)res);
						// The battery count is the server value plus the locally held count that
						// has not been sent yet.
						gameManager.NumBateries = bats + gameManager.BateriasNoActualizadas;
					}
					StartCoroutine(gameManager.ActualizarPilaBaterias());
				}
			}
			
		}
		
		// The connecting panel is faded out even when no download took place.
		ClosePanelFacebook();
		
	}
	
	private void ClosePanelFacebook()
	{
		// The panel fades to alpha 0, and the tween then calls DesactivatePanelFacebook by its
		// string name, so that method must keep its name.
		TweenAlpha ta = TweenAlpha.Begin(gameManager.MainMenuDirector.ConnectingFacebookPanel.gameObject, 0.5f, 0f); 
		ta.eventReceiver = this.gameObject;
		ta.callWhenFinished = "DesactivatePanelFacebook";
   	}
	
	private void DesactivatePanelFacebook()
	{
		gameManager.MainMenuDirector.ConnectingFacebookPanel.gameObject.SetActive(false);
   	}
	
		
}
