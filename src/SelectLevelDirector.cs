using UnityEngine;

/// <summary>
/// Scene controller for the level map. It registers itself on GameManager and keeps the menu music.
/// </summary>
public class SelectLevelDirector : MonoBehaviour 
{
	private GameManager gameManager;
	private SoundManager soundManager;
	
	public SelectLevelPanel SelectLevelPanel;
	public PanelStore PanelStore;
	public GameObject PanelRequest;
	public LevelSelectPanel LevelPanel;
	public PanelMap PanelMap;
	public UsersFB UsersFB;
	
	void Awake () 
	{
		this.gameManager = GameManager.Instance;
		this.gameManager.SelectLevelDirector = this;
		this.soundManager = SoundManager.Instance;
		
		CameraFade.StartAlphaFade(Color.black, true, 0.3f, 0f, () => {});
		
		if(!this.soundManager.IsClipSounding(SoundsBank.Instance.MainMenu))
		{
			this.soundManager.PlayMusic(SoundsBank.Instance.MainMenu, true, 0.7f);
		}
		
		if(gameManager.IsEnableAds)
			MoPubAndroid.createBanner("YOUR_MOPUB_AD_UNIT_ID", MoPubAdPlacement.BottomCenter);
	}
	
	void Start ()
	{
		// The avatars of the player and friends are placed once every level button exists.
		if(FacebookManager.IsLogin)
			UsersFB.InitializeUsers();
	}
}
