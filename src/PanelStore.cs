/*
 * Runs the in-game store, with one tab where batteries are bought with plactons and one that
 * starts real-money placton purchases, plus free batteries from a Facebook invite or a finished
 * video ad. Every battery grant raises both NumBateries and BateriasNoActualizadas on the shared
 * GameManager, saves them to PlayerPrefs and refreshes the level-select battery label. While the
 * player has no batteries, Update shows a countdown to the next battery. PanelRequest is shown
 * before each request that waits on an outside response, and the invite and ad callbacks hide it
 * again. ShowPanel and ClosePanel fade the panel in and out, and closing ends in DesactivePanel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using System;
using Facebook;
using Facebook.MiniJSON;

public class PanelStore : MonoBehaviour {
	GameManager gameManager;
	public GameObject ButtonVideoAd;
	public GameObject NextBattery;
	public UILabel LabelNextBattery;
	public UISprite ButtonBatteries, ButtonPlactons;
	public UIPanel PanelBatteries, PanelPlactons;

	string appID = "YOUR_APP_ID";
	string adUnitID = "YOUR_AD_UNIT_ID";
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.Instance;
	}

	/// <summary>
	/// Each time the panel is enabled, it reopens on the batteries tab.
	/// </summary>
	void OnEnable(){
		OnButtonBatteries();
	}

	void Update()
	{
		// The countdown runs only with zero batteries, the same condition under which ShowPanel
		// shows NextBattery.
		if(gameManager.NumBateries == 0)
		{
			// lastTimeBattery is compared with seconds since local midnight, so the next battery
			// is 600 seconds later, wrapped past 86400 into the next day. Example: lastTimeBattery
			// 86000 gives 86600, which wraps to 200.
			float nextBattery = gameManager.lastTimeBattery + 600;
			float currentTime = System.DateTime.Now.Hour * 3600 + System.DateTime.Now.Minute * 60 + System.DateTime.Now.Second;
			if(nextBattery > 86400)
				nextBattery = nextBattery - 86400;
			
			float seconds = 0;
			// If the target is still ahead today, the gap is direct; otherwise it is counted
			// through midnight. Example: next 200 and now 100 give 100 seconds, shown as 01:40.
			if(nextBattery > currentTime)
				seconds = nextBattery - currentTime;
			else
			{
				seconds = 86400 - currentTime + nextBattery;
			}
			
			TimeSpan t = TimeSpan.FromSeconds( seconds );  
			
			// Only minutes and seconds are shown, so any whole hours in the gap are dropped from
			// the label.
			LabelNextBattery.text = string.Format("{0:D2}:{1:D2}", 
			                                      t.Minutes, 
			                                      t.Seconds);
		}
	}

	/// <summary>
	/// The selected tab is tinted red and its panel shown; OnButtonPlactons does the reverse.
	/// </summary>
	public void OnButtonBatteries(){
		ButtonPlactons.color = Color.white;
		ButtonBatteries.color = Color.red;
		PanelBatteries.gameObject.SetActive(true);
		PanelPlactons.gameObject.SetActive(false);
	}

	public void OnButtonPlactons(){
		ButtonPlactons.color = Color.red;
		ButtonBatteries.color = Color.white;
		PanelBatteries.gameObject.SetActive(false);
		PanelPlactons.gameObject.SetActive(true);
	}

	/// <summary>
	/// Grants batteries only if the player holds at least the placton price. The new battery count,
	/// the BateriasNoActualizadas counter and the reduced placton total are each saved to
	/// PlayerPrefs at once. Text 33 has its "*" replaced by the number bought. A failed check shows
	/// an error and leaves the panel open.
	/// </summary>
	void BuyBatteries(int placton, int batteries)
	{
		if(gameManager.TotalPlacton >= placton)
		{
			gameManager.NumBateries += batteries;
			PlayerPrefs.SetInt("NumBateries", gameManager.NumBateries);
			gameManager.SelectLevelDirector.SelectLevelPanel.UpdateLabelBatteries();
			
			gameManager.BateriasNoActualizadas += batteries;
			PlayerPrefs.SetInt("BateriasNoActualizadas", gameManager.BateriasNoActualizadas);
			
			gameManager.TotalPlacton -= placton;
			PlayerPrefs.SetInt("TotalPlacton", gameManager.TotalPlacton);
			
			string Message = gameManager.ListTraduction[33].Replace("*", batteries.ToString());
			AndroidNative.showMessage(gameManager.ListTraduction[31], Message);
			ClosePanel();
		}
		else
			AndroidNative.showMessage("Error", gameManager.ListTraduction[41]);
	}

	/// <summary>
	/// Price and quantity pairs: 1000 plactons for 5 batteries, 2000 for 12, 5000 for 30 and 9000
	/// for 70.
	/// </summary>
	public void BuyBat1()
	{
		BuyBatteries(1000, 5);
	}
	public void BuyBat2()
	{
		BuyBatteries(2000, 12);
	}
	public void BuyBat3()
	{
		BuyBatteries(5000, 30);
	}
	public void BuyBat4()
	{
		BuyBatteries(9000, 70);
	}
	
	/// <summary>
	/// Shows PanelRequest and starts a store purchase for the given product ID; nothing in this
	/// class hides that panel or credits plactons afterwards.
	/// </summary>
	public void BuyItem1()
	{
		gameManager.SelectLevelDirector.PanelRequest.SetActive(true);
		Singletone<AndroidInAppPurchaseManager>.instance.purchase("pack1_plactons");
	}

	public void BuyItem2()
	{
		gameManager.SelectLevelDirector.PanelRequest.SetActive(true);
		Singletone<AndroidInAppPurchaseManager>.instance.purchase("pack2_plactons");
	}

	public void BuyItem3()
	{
		gameManager.SelectLevelDirector.PanelRequest.SetActive(true);
		Singletone<AndroidInAppPurchaseManager>.instance.purchase("pack3_plactons");
	}

	public void BuyItem4()
	{
		gameManager.SelectLevelDirector.PanelRequest.SetActive(true);
		Singletone<AndroidInAppPurchaseManager>.instance.purchase("pack4_plactons");
	}
	
	/// <summary>
	/// Handles the result of the Facebook request dialog. It hides PanelRequest, parses the JSON
	/// reply, and grants one battery only when the reply's "to" list names at least three
	/// recipients. A missing or unparsable reply grants nothing.
	/// </summary>
	void LogCallback(FBResult response) {
		gameManager.SelectLevelDirector.PanelRequest.SetActive(false);
		Debug.Log(response.Text);
		Dictionary<string, object> responseObject = Json.Deserialize(response.Text) as Dictionary<string, object>;
		
		object to;
		
		List<object> recipients = new List<object>();
		
		if(responseObject != null && responseObject.TryGetValue ("to", out to))
		{
			recipients = (List<object>) to;
			if(recipients.Count >= 3)
			{
				gameManager.NumBateries++;
				PlayerPrefs.SetInt("NumBateries", gameManager.NumBateries);
				gameManager.SelectLevelDirector.SelectLevelPanel.UpdateLabelBatteries();
				
				gameManager.BateriasNoActualizadas++;
				PlayerPrefs.SetInt("BateriasNoActualizadas", gameManager.BateriasNoActualizadas);
				
				AndroidNative.showMessage(gameManager.ListTraduction[31], gameManager.ListTraduction[32]);
			}
		}
	}

	public void SendInvitations()
	{
		gameManager.SelectLevelDirector.PanelRequest.SetActive(true);
		// LogCallback receives the dialog's result.
		FacebookDelegate callback = new FacebookDelegate(LogCallback);
		FB.AppRequest("¡Prueba este fantastico juego de accion y aventuras!", to:null, filters:string.Empty, excludeIds:null, maxRecipients:null, data:string.Empty, title:string.Empty, callback:callback);
	}

	public void SeeAdVideo()
	{
		gameManager.SelectLevelDirector.PanelRequest.SetActive(true);
		ShowOptions options = new ShowOptions();
		// Setting pause to true asks the ad to pause the game while it plays.
		options.pause = true;
		options.resultCallback = delegate(ShowResult result) 
		{ 
			gameManager.SelectLevelDirector.PanelRequest.SetActive(false);
			// Only a finished view earns a battery; a skipped or failed view just hides
			// PanelRequest.
			if (result == ShowResult.Finished) 
			{ 
				gameManager.NumBateries++;
				PlayerPrefs.SetInt("NumBateries", gameManager.NumBateries);
				gameManager.SelectLevelDirector.SelectLevelPanel.UpdateLabelBatteries();
				
				gameManager.BateriasNoActualizadas++;
				PlayerPrefs.SetInt("BateriasNoActualizadas", gameManager.BateriasNoActualizadas);
				
				AndroidNative.showMessage(gameManager.ListTraduction[31], gameManager.ListTraduction[32]);
			}
		};
		Advertisement.Show(null, options);
	}
	
	public void ShowPanel()
	{
		gameObject.SetActive(true);
		// Alpha is forced to 0 before the 0.3 s tween, so the panel always fades in from
		// invisible.
		gameObject.GetComponent<UIPanel>().alpha = 0;
		TweenAlpha.Begin(gameObject, 0.3f, 1f);
		// The NextBattery countdown is shown only when the player has zero batteries.
		NextBattery.SetActive(GameManager.Instance.NumBateries == 0);
	}
	
	public void ClosePanel()
	{
		// When the fade ends, the tween calls DesactivePanel by name on this object, so renaming
		// that method breaks closing.
		TweenAlpha alpha = TweenAlpha.Begin(gameObject, 0.3f, 0f);
		alpha.eventReceiver = gameObject;
		alpha.callWhenFinished = "DesactivePanel";
	}
	
	void DesactivePanel()
	{
		// Deactivating the object also stops Update; ActualizarBis runs afterwards.
		gameObject.SetActive(false);
		gameManager.ActualizarBis();
	}
	
	
	/// <summary>
	/// Each interstitial handler shows a native message naming its event, with the given args;
	/// onReceiveInterstitial does nothing.
	/// </summary>
	public void onInterstitialFailed( string args ) 
	{
		AndroidNative.showMessage( "Failed", args );
	}
	
	public void onInterstitialStarted( string args ) 
	{
		AndroidNative.showMessage( "Started", args );
	}
	
	public void onInterstitialClicked( string args ) 
	{
		AndroidNative.showMessage( "Clicked", args );
	}
	
	public void onInterstitialDismissed( string args ) 
	{
		AndroidNative.showMessage( "Dismissed", args );
	}
	
	public void onInterstitialCompleted( string args ) 
	{
		AndroidNative.showMessage( "Completed", args );
	}
	
	public void onReceiveInterstitial( string args ) 
	{
	}
}
