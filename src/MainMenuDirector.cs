/*
 * Sets up the main menu scene. It registers with GameManager so MainMenuManager can reach the
 * connecting panel, fades in, starts the menu music and shows a banner when ads are on. Escape
 * quits the app, and ActivatePanel shows the main panel only for "Main".
 */
using UnityEngine;

public class MainMenuDirector : MonoBehaviour 
{
	private GameManager gameManager;
	private SoundManager soundManager;
	
	public MainMenuManager MainPanel;
	public GameObject ConnectingFacebookPanel;
	
	// Use this for initialization
	void Awake () 
	{
		this.gameManager = GameManager.Instance;
		this.gameManager.MainMenuDirector = this;
		this.soundManager = SoundManager.Instance;
		
		CameraFade.StartAlphaFade(Color.black, true, 0.3f, 0f, () => {});
		
		// Music is started only when the menu clip is not already playing, so it keeps running
		// without a restart when the menu is entered again.
		if(!this.soundManager.IsClipSounding(SoundsBank.Instance.MainMenu))
		{
        	this.soundManager.PlayMusic(SoundsBank.Instance.MainMenu, true, 0.7f);
		}
		
		if(gameManager.IsEnableAds)
			MoPubAndroid.createBanner("YOUR_MOPUB_AD_UNIT_ID", MoPubAdPlacement.BottomCenter);
		
		this.SetComponents();
	}
	
	private void SetComponents()
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape)) 
            Application.Quit();
	}
	
	#region PANELS
	public void ActivatePanel(string panel)
	{
		if(panel.Equals("Main"))
			MainPanel.gameObject.SetActive(true);
		else
			MainPanel.gameObject.SetActive(false);
	}
	#endregion PANELS
}
