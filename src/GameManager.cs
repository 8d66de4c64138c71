/*
 * Keeps one persistent object that loads saved progress and level data at startup, refills the
 * battery counter over time, and sends batteries, scores and the user to a web service. Awake
 * reads PlayerPrefs, parses the level and language text assets into listLevels and ListTraduction,
 * and on a run that starts in Idle switches GameState to MainMenu and goes through LoadScene,
 * whose LoadManager reads SceneToLoad. Update adds one battery once ten minutes pass, but only
 * while the count is zero, and starts ActualizarPilaBaterias to send the pending count. Scene
 * directors are stored through the properties, and Update expects SelectLevelDirector to be set
 * whenever GameState is SelectLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Runs before the first use of GameManager. It reuses a scene object named GameManager or
    /// creates one that carries this component, and Instance returns that component; Awake never
    /// assigns instance.
    /// </summary>
    static GameManager()
    {
        GameObject go = GameObject.Find("GameManager");
        if (go == null)
        {
            go = new GameObject("GameManager", typeof(GameManager));
        }
        instance = go.GetComponent<GameManager>();
    }

	public bool DebugGame = false;
    private SoundManager soundManager;
    private SelectLevelDirector selectLevelDirector;
    private MainMenuDirector mainMenuDirector;
    private GameplayDirector gameplayDirector;
    private Structs.GameState gameState;
    /// <summary>
    /// Stays "HD" when Awake sees a screen height other than 320, 640, 768 or 1536.
    /// </summary>
    private string screenResolution = "HD"; // SD, HD, IPAD
	private string currentLanguage;
    public bool IsSoundOn;
    public bool IsMusicOn;
	public bool IsShowInterestial = false;
	public bool IsLoadOnlineData = false;
	public bool IsEnableAds;
	public bool IsFirstTime;
	public bool IsLoadScoreUsers = false;
    public int NumBateries = 0;
    /// <summary>
    /// Compared in Update against the local time of day in seconds, so it is meant to be in the
    /// range 0 to 86399.
    /// </summary>
    public float lastTimeBattery = 0;
	public int BannerId = 0;
	
	public List<Structs.Level> listLevels;
	public Structs.Level CurrentLevel;
	public float LightPercentTotal;
	public float LightPercentCurrent;
	public int TotalPlacton;
	public int TotalStars;
	public Structs.PlayerTypeMovement PlayerTypeMovement;
	
	public List<string> ListTraduction;

    private string sceneToLoad = string.Empty; //scena che caricherò di default con il caricamento delle transizioni

    /// <summary>
    /// Batteries earned locally that the server has not confirmed yet; it is persisted and only the
    /// amount sent in a successful ActualizarPilaBaterias call is subtracted.
    /// </summary>
    public int BateriasNoActualizadas;

    /// <summary>
    /// Screen height picks the art set: 768 or 1536 gives IPAD, 640 gives HD, 320 gives SD, and any
    /// other height keeps HD.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
		
		FacebookManager.Init();
		GPaymnetManagerExample.init();
		AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");
		AdBuddizBinding.CacheAds();

        IsShowInterestial = false;
        IsLoadOnlineData = false;
        IsLoadScoreUsers = false;

        // Runs before the sound manager is fetched, and on a run that starts in Idle it also
        // begins the fade into LoadScene.
        LoadingData();
		
        //instantiate soundManager
        soundManager = SoundManager.Instance;

        Application.targetFrameRate = 30;

        //Detectar tamaño de pantalla
        if (Screen.height == 768 || Screen.height == 1536) //IPAD or RETINA
            screenResolution = "IPAD";
        else if (Screen.height == 640) // HD
            screenResolution = "HD";
        else if (Screen.height == 320) // SD
            screenResolution = "SD";

        //Cargar sonidos y partículas para que no se vuelvan a cargar en el GamePlay
        Instantiate(Resources.Load("Prefabs/General/SoundsBank"));
        // The sound and particle banks are created once here, so their static Instance properties
        // stay null until this line runs.
        Instantiate(Resources.Load("Prefabs/General/ParticlesBank"));
		
    }

    /// <summary>
    /// Example: lastTimeBattery 3600 (01:00:00) gives a target of 4200; at 01:10:00 currentTime is
    /// 4200, the first test passes and one battery is added.
    /// </summary>
    void Update()
    {
        if (NumBateries == 0)
        {
            // A target past midnight wraps around: lastTimeBattery 86000 gives 86600, which
            // becomes 200 (00:03:20).
            float lastPlusTenMinutes = lastTimeBattery + (60 * 10);
            if (lastPlusTenMinutes > 86400)
            {
                lastPlusTenMinutes = lastPlusTenMinutes - 86400;
            }
            float currentTime = (System.DateTime.Now.Hour * 3600) + (System.DateTime.Now.Minute * 60) + (System.DateTime.Now.Second);
            // The second test handles the wrapped case: with lastTimeBattery 86000 and target 200,
            // a currentTime of 300 is below 86000 and at least 200, so the battery is added.
            if ((currentTime > lastTimeBattery && lastPlusTenMinutes > lastTimeBattery && currentTime >= lastPlusTenMinutes) || (currentTime < lastTimeBattery && currentTime >= lastPlusTenMinutes))
            {
                NumBateries++;
                PlayerPrefs.SetInt("NumBateries", NumBateries);
                BateriasNoActualizadas++;
                PlayerPrefs.SetInt("BateriasNoActualizadas", BateriasNoActualizadas);
                // Sends the pending count at once; without a login the coroutine does nothing and
                // the count stays pending.
                StartCoroutine(ActualizarPilaBaterias());
                //actualizar el map
                if (GameState == Structs.GameState.SelectLevel)
                {
                    // Dereferences selectLevelDirector, so it has to be assigned before GameState
                    // is set to SelectLevel.
                    selectLevelDirector.SelectLevelPanel.UpdateLabelBatteries();
                    selectLevelDirector.PanelStore.NextBattery.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Rolls a float from 0 to 100 and succeeds when the roll is at or below percentage; 30 gives
    /// about a 30% chance, 0 or less almost never succeeds, 100 always does.
    /// </summary>
    public bool Lotery(float percentage)
    {
        bool toReturn = false;
        float lotery = Random.Range(0f, 100f);	
        if (lotery <= percentage)
        {
            toReturn = true;
        }
        return toReturn;
    }
    
	/// <summary>
	/// The blend factor goes from 1 down to below 0, and Color.Lerp clamps it, so the last frame
	/// leaves the sprite as fully transparent white before the optional destroy.
	/// </summary>
	public IEnumerator FadeOut(tk2dSprite sprite, float time, bool isDestroy = false){
		float originalTime = time;
		Color fromColor = sprite.color;
		while (time >= 0)
        {
            time -= Time.deltaTime;
            sprite.color = Color.Lerp(new Color(1, 1, 1, 0), fromColor, time / originalTime);
            yield return null;
        }
		// Destroys the whole game object that owns the sprite, not only the sprite component.
		if(isDestroy){
			Destroy(sprite.gameObject);
		}
	}
	
	/// <summary>
	/// Same timing as FadeOut, but the sprite ends at opaque white.
	/// </summary>
	public IEnumerator FadeIn(tk2dSprite sprite, float time){
		float originalTime = time;
		Color fromColor = sprite.color;
		while (time >= 0)
        {
            time -= Time.deltaTime;
            sprite.color = Color.Lerp(Color.white, fromColor, time / originalTime);
            yield return null;
        }
	}
	
	/// <summary>
	/// Defaults apply on a first run: 10 batteries, 100 light percent, sound and music on, ads on
	/// and joystick control.
	/// </summary>
	public void LoadingData(){
		NumBateries = PlayerPrefs.GetInt("NumBateries", 10);
        LightPercentTotal = PlayerPrefs.GetFloat("LightPercent", 100);		
        LightPercentCurrent = LightPercentTotal;
        lastTimeBattery = PlayerPrefs.GetFloat("LastTimeBattery", 0);
        BateriasNoActualizadas = PlayerPrefs.GetInt("BateriasNoActualizadas", 0);
        IsEnableAds = PlayerPrefsX.GetBool("EnableAds", true);
		TotalPlacton = PlayerPrefs.GetInt("TotalPlacton", 0);
        IsSoundOn = PlayerPrefsX.GetBool("SoundIsOn", true);
        IsMusicOn = PlayerPrefsX.GetBool("MusicIsOn", true);

        if (PlayerPrefsX.GetBool("ControlClick", false))
        {
            PlayerTypeMovement = Structs.PlayerTypeMovement.ClickThere;
        }
        else
        {
            PlayerTypeMovement = Structs.PlayerTypeMovement.Joystick;
        }

		
		//Cargando datos de los lelevles
					
		bool isActive = true;
        Structs.Level levelTemp = new Structs.Level();
        listLevels = new List<Structs.Level>();
        int i = 1;
        TextAsset levelText = Resources.Load("Levels/Level") as TextAsset;
        // Empty lines are dropped, so the level number i counts only non-empty lines in file
        // order.
        string[] levelsLines = levelText.text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		TotalStars = 0;
        foreach (string line in levelsLines)
        {
			// Fields in order: max fishes, points for 2 stars, points for 3 stars, stars needed to
			// unlock, avatar x, avatar y, friend x, friend y. Empty fields are dropped, so any
			// later field moves one place to the left.
			string[] fields = line.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            levelTemp.numLevel = i;
            levelTemp.numFishesMax = int.Parse(fields[0]);
            levelTemp.numFishesGet = PlayerPrefs.GetInt("Level_NumFishesGet_" + i, 0);
            levelTemp.points2Stars = int.Parse(fields[1]);
            levelTemp.points3Stars = int.Parse(fields[2]);
            levelTemp.starsUnlock = int.Parse(fields[3]);
            levelTemp.numBestPoints = PlayerPrefs.GetInt("Level_BestScore_" + i, 0);
            // Example: with points2Stars 500 and points3Stars 900, a best score of 600 gives 2
            // stars, 950 gives 3 stars, 1 to 499 gives 1 star and 0 gives none.
            if (levelTemp.numBestPoints >= levelTemp.points3Stars)
            {
                levelTemp.starsGet = 3;
            }
            else if (levelTemp.numBestPoints >= levelTemp.points2Stars)
            {
                levelTemp.starsGet = 2;
            }
            else if (levelTemp.numBestPoints > 0)
            {
                levelTemp.starsGet = 1;
            }
            else
            {
                levelTemp.starsGet = 0;
            }
			
			 levelTemp.IsPassed = PlayerPrefs.GetInt("Level_Passed_" + i, 0) == 1;
			
            // The first level is always active, and each later level is active only if the one
            // before it is passed.
            levelTemp.IsActive = isActive;
            levelTemp.AvatarPosition = new Vector3(float.Parse(fields[4]), float.Parse(fields[5]), 0);
            levelTemp.FriendPosition = new Vector3(float.Parse(fields[6]), float.Parse(fields[7]), 0);
            levelTemp.UserScores = new Dictionary<string, int>();
            listLevels.Add(levelTemp);
            isActive = levelTemp.IsPassed;
            i++;
            TotalStars += levelTemp.starsGet;
        }
		
		//Cargamos la traduccion
		
		//Predeterminadamente Ingles
        if (Application.systemLanguage == SystemLanguage.Spanish)
		{
            currentLanguage = "ES";
		}
		else
		{
            currentLanguage = "EN";
		}
		
		// LanguageAsset indexes this list by position, and empty lines are dropped, so an index
		// counts only non-empty lines of the language file.
		ListTraduction = new List<string>();
        TextAsset langText = Resources.Load("Languages/" + currentLanguage) as TextAsset;
		string[] langLines = langText.text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

        foreach (string line in langLines)
        {
			ListTraduction.Add(line);
		}
		
		// Only a GameManager in the Idle state starts the menu flow; other states leave the scene
		// alone.
		if(this.GameState == Structs.GameState.Idle){
            this.GameState = Structs.GameState.MainMenu;
            this.sceneToLoad = "MenuScene";
            CameraFade.StartAlphaFade(Color.black, false, 0.3f, 0, () =>
            {
                Application.LoadLevel("LoadScene");
            });
        }
		
	}
	
	/// <summary>
	/// Rebuilds TotalStars from the starsGet values in listLevels, so it has to run after any
	/// level's starsGet changes.
	/// </summary>
	public void RecountStars()
    {
        TotalStars = 0;
        
        foreach (Structs.Level level in listLevels)
        {
            TotalStars += level.starsGet;
        }
	}

    public void ActualizarBis()
    {
        StartCoroutine(ActualizarPilaBaterias());
    }

    /// <summary>
    /// Sends the pending battery count with an MD5 hash of user id, count and a salt. On an error
    /// it only logs, and the count stays pending for the next call.
    /// </summary>
    public IEnumerator ActualizarPilaBaterias()
    {
        //Accion de envio de batería
        bool isLogginedFacebook = FacebookManager.IsLogin;
        if (isLogginedFacebook)
        {
            // Snapshot taken before the request. If Update adds a battery while the request is in
            // flight (3 becomes 4), success subtracts 3 and leaves 1 pending.
            int tempBat = BateriasNoActualizadas;
            string hash = FacebookManager.GetMd5Hash(MD5.Create(), FacebookManager.UserId + BateriasNoActualizadas + "YOUR_HASH_SALT");
            string field = "batteries_android";
            string url = "https://www.scores.example/services/pezio_savebatteries.php?iduser=" + FacebookManager.UserId + "&batteries=" + BateriasNoActualizadas + "&field=" + field + "&hash=" + hash;
            WWW hs_post = new WWW(url);
            yield return hs_post;
            if (hs_post.error != null)
            {
                Debug.Log("There was an error posting the high score: " + hs_post.error + " | ");
            }
            if (hs_post.isDone && hs_post.error == null)
            {
                BateriasNoActualizadas -= tempBat;
                PlayerPrefs.SetInt("BateriasNoActualizadas", BateriasNoActualizadas);
            }
        }
        else
        {
            yield return null;
        }
    }
	
	/// <summary>
	/// Sends a level result with an MD5 hash of the user id, level, fishes, best score and a salt;
	/// level is 1-based.
	/// </summary>
	public IEnumerator SubmitLevel(int level, int fishes, int bestScore)
	{
        //Accion de envio de puntuacion
        bool isLogginedFacebook = FacebookManager.IsLogin;
        if (isLogginedFacebook)
        {
            string hash = FacebookManager.GetMd5Hash(MD5.Create(), FacebookManager.UserId + level + fishes + bestScore + "YOUR_HASH_SALT");
            string highscore_url = "https://www.scores.example/services/pezio_savehighscores.php?iduser=" + FacebookManager.UserId + "&level=" + level + "&fishes=" + fishes + "&best_score=" + bestScore + "&hash=" + hash;
            WWW hs_post = new WWW(highscore_url);
            yield return hs_post;
            if (hs_post.error != null)
            {
                Debug.Log("There was an error posting the high score: " + hs_post.error + " | ");
            }
            if (hs_post.isDone)
            {
                Debug.Log("Score submited OK: " + hs_post.text);
            }
            // Stores the score in the local table under the user's id once the request has
            // finished, whether or not it reported an error; level 1 maps to listLevels[0].
            listLevels[level - 1].UserScores[FacebookManager.UserId] = bestScore;
        }
        else
        {
            yield return null;
        }
	}

    /// <summary>
    /// Registers the logged-in user id with the score service; the response is only logged.
    /// </summary>
    public IEnumerator SaveUser()
    {
        bool isLogginedFacebook = FacebookManager.IsLogin;
        if (isLogginedFacebook)
        {
            string hash = FacebookManager.GetMd5Hash(MD5.Create(), FacebookManager.UserId + "YOUR_HASH_SALT");
            string user_url = "https://www.scores.example/services/pezio_saveuser.php?iduser=" + FacebookManager.UserId + "&hash=" + hash;
            WWW hs_post = new WWW(user_url);
            yield return hs_post;
            if (hs_post.error != null)
            {
                Debug.Log("There was an error posting the high score: " + hs_post.error + " | ");
            }
            if (hs_post.isDone)
            {
                Debug.Log("Score submited OK: " + hs_post.text);
            }
        }
        else
        {
            yield return null;
        }
    }

    #region Properties

    public string ScreenResolution
    {
        get { return screenResolution; }
    }

    public string SceneToLoad
    {
        get { return sceneToLoad; }
        set { sceneToLoad = value; }
    }

    public SoundManager SoundManager
    {
        get { return soundManager; }
    }

    public MainMenuDirector MainMenuDirector
    {
        get { return mainMenuDirector; }
        set { mainMenuDirector = value; }
    }

    public SelectLevelDirector SelectLevelDirector
    {
        get { return selectLevelDirector; }
        set { selectLevelDirector = value; }
    }

    public GameplayDirector GameplayDirector
    {
        get { return gameplayDirector; }
        set { gameplayDirector = value; }
    }

    /// <summary>
    /// Read by Update and LoadingData to decide on map refreshes and the first scene change.
    /// </summary>
    public Structs.GameState GameState
    {
        get { return gameState; }
        set { gameState = value; }
    }
    #endregion
}
