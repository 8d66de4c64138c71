/*
 * Draws one level tile on the level-select map from the GameManager level list, taking the entry
 * from the number in the object's name. Start hides tiles past the end of the list, shows locked
 * tiles with the stars still needed, pulses the next playable tile and scrolls MapSelectLevel to
 * it, and fills stars for passed levels. A click on an active tile opens the level panel, and
 * drags are passed to the map so it scrolls under a finger on a tile.
 */
using UnityEngine;

public class LevelMenu : MonoBehaviour {
	private GameManager gameManager;
    public UISprite Background;
    public UISprite Star1;
    public UISprite Star2;
    public UISprite Star3;
    public UILabel LabelLevel;
    public UILabel LabelStarsUnlock;
    public GameObject Unlock;

    public Transform AvatarPosition;
	public Transform FriendPosition;

	
	private Structs.Level LevelData;
	private int NumLevel;
	private int NumStars;
	private float NumStarSeaGet;
	private float NumStarSeaMax;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
		// The object name sets the level: "Level12" gives 12 and reads listLevels[11].
		NumLevel = int.Parse(name.Replace("Level",string.Empty));
        if (gameManager.listLevels.Count < NumLevel)
        {
            gameObject.SetActive(false);
        }
        else
        {
            LevelData = gameManager.listLevels[NumLevel - 1];
            LabelLevel.text = NumLevel.ToString();
            Star1.spriteName = "EstrellaHuecoPeque";
            Star2.spriteName = "EstrellaHuecoPeque";
            Star3.spriteName = "EstrellaHuecoPeque";
            Star1.gameObject.SetActive(true);
            Star2.gameObject.SetActive(true);
            Star3.gameObject.SetActive(true);
            Unlock.SetActive(false);
            if (!LevelData.IsPassed)
            {
                Background.spriteName = "LevelOff";
                Star1.gameObject.SetActive(false);
                Star2.gameObject.SetActive(false);
                Star3.gameObject.SetActive(false);
                // Example: starsUnlock 15 with TotalStars 12 shows 3 on the lock; at 0 or below
                // the level can be played once the previous level is passed.
                int StarsMissing = LevelData.starsUnlock - gameManager.TotalStars;
                if (StarsMissing <= 0 && LevelData.IsActive)
                {
                    TweenScale ts = TweenScale.Begin(Background.gameObject, 0.5f, new Vector3(1.1f, 1.1f, 1));
                    ts.style = UITweener.Style.PingPong;
                    // Shifts the map by this tile's world position so the tile is centred, then
                    // copies the result into finalPos so the map's easing does not pull it back.
                    gameManager.SelectLevelDirector.PanelMap.mapSelectLevel.transform.position -= transform.position;
                    gameManager.SelectLevelDirector.PanelMap.mapSelectLevel.finalPos = gameManager.SelectLevelDirector.PanelMap.mapSelectLevel.transform.localPosition;
                }
                else if (StarsMissing > 0)
                {
                    Unlock.SetActive(true);
                    LabelStarsUnlock.text = StarsMissing.ToString();
                }
            }
            else
            {
                Background.spriteName = "LevelPassed";
                if (LevelData.IsPassed)
                {
                    Star1.spriteName = "EstrellaLevelPeque";
                    // Stars are worked out again from the best score with the same thresholds
                    // LoadingData uses.
                    if (LevelData.numBestPoints >= LevelData.points2Stars)
                    {
                        Star2.spriteName = "EstrellaLevelPeque";
                        if (LevelData.numBestPoints >= LevelData.points3Stars)
                        {
                            Star3.spriteName = "EstrellaLevelPeque";
                        }
                    }
                }
            }
        }
	}
	// Update is called once per frame
	void Update () {
	}
	
	void OnClick(){
        // Locked levels ignore clicks.
        if (LevelData.IsActive)//Only touched if is active levels
        {
            //Play sound OpenSelectPanel
            SoundManager.Instance.PlaySound(SoundsBank.Instance.OpenPanel, false, 1);
            gameManager.SelectLevelDirector.LevelPanel.ShowPanel(LevelData);
        }
	}
	
	void OnDrag(Vector2 delta)
    {
        gameManager.SelectLevelDirector.PanelMap.mapSelectLevel.OnDrag(delta);
	}
}
