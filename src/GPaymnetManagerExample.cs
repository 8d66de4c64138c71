/*
 * Wires the game to an Android in-app billing manager singleton and turns consumed purchases into
 * in-game currency. init registers the product IDs and event handlers, then loads the store. When
 * setup succeeds, product details are requested, and isInited turns true only after that request
 * also succeeds. Each successful purchase is consumed at once, and the reward is granted only when
 * the consume result arrives. Granting the reward turns off ads, adds the pack's amount, saves
 * both to player prefs and refreshes the UI.
 */
using UnityEngine;

public class GPaymnetManagerExample : MonoBehaviour 
{
	public const string PACK1          = "pack1_plactons";
	public const string PACK2          = "pack2_plactons";
	public const string PACK3          = "pack3_plactons";
	public const string PACK4          = "pack4_plactons";
	
	public const string ANDROID_TEST_PURCHASED        = "android.test.purchased";
	public const string ANDROID_TEST_CANCELED         = "android.test.canceled";
	public const string ANDROID_TEST_REFUNDED         = "android.test.refunded";
	public const string ANDROID_TEST_ITEM_UNAVALIABLE = "android.test.item_unavailable";
	
	//INSERT YOU REAL KEY
	public const string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
	
	/// <summary>
	/// Set only in OnRetriveProductsFinised on success and never reset to false.
	/// </summary>
	private static bool _isInited = false;
	
	public static void init() 
	{
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct (ANDROID_TEST_PURCHASED);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct (ANDROID_TEST_CANCELED);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct (ANDROID_TEST_REFUNDED);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct (ANDROID_TEST_ITEM_UNAVALIABLE);
		
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct (PACK1);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct (PACK2);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct (PACK3);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct (PACK4);
		
		// Listeners are attached before loadStore so the handlers are in place when the store
		// reports back.
		Singletone<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_purchased", OnProductPurchased);
		Singletone<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_consumed", OnProductConsumed);
		
		Singletone<AndroidInAppPurchaseManager>.instance.addEventListener ("on_billing_setup_finished", OnBillingConnected);
		Singletone<AndroidInAppPurchaseManager>.instance.loadStore(base64EncodedPublicKey);
	}
	
	
	public static void purchase(string SKU) {
		Singletone<AndroidInAppPurchaseManager>.instance.purchase (SKU);
	}
	
	public static void consume(string SKU) {
		Singletone<AndroidInAppPurchaseManager>.instance.consume (SKU);
	}
	
	
	public static bool isInited {
		get {
			return _isInited;
		}
	}
	
	
	
	
	
	/// <summary>
	/// Consuming right after purchase lets the same pack be bought again; the reward waits for
	/// OnProductConsumed.
	/// </summary>
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
	{
		consume (purchase.SKU);
	}
	
	/// <summary>
	/// Any consumed SKU disables ads, test SKUs included, but only the four packs add currency. Any
	/// other SKU adds 0 and still shows the message with 0. For example, PACK3 with TotalPlacton at
	/// 1200 saves 6200.
	/// </summary>
	public static void OnProcessingConsumeProduct(string sku)
	{
		// The banner is destroyed only while ads are on; the flag and pref are cleared either way.
		if(GameManager.Instance.IsEnableAds)
		{
			MoPubAndroid.destroyBanner();
		}
		GameManager.Instance.IsEnableAds = false;
		PlayerPrefsX.SetBool("EnableAds", false);

		int totalplacton = 0;
		if(sku==PACK1)
			totalplacton = 1000;
		else if(sku==PACK2)
			totalplacton = 2000;
		else if(sku==PACK3)
			totalplacton = 5000;
		else if(sku==PACK4)
			totalplacton = 9000;

		GameManager.Instance.TotalPlacton += totalplacton;
		PlayerPrefs.SetInt("TotalPlacton", GameManager.Instance.TotalPlacton);
		
		GameManager.Instance.SelectLevelDirector.PanelRequest.SetActive(false);
		GameManager.Instance.SelectLevelDirector.SelectLevelPanel.UpdateLabelBatteries();

		FbDebug.Log("COMPRA REALIZADA OK");
		// The "*" placeholder in translation entry 42 is replaced with the amount granted.
		AndroidNative.showMessage(GameManager.Instance.ListTraduction[31], GameManager.Instance.ListTraduction[42].Replace("*", totalplacton.ToString()));
	}

	//Biling
	private static void OnProductPurchased(CEvent e) 
	{
		// On success the purchase goes on to be consumed.
		BillingResult result = e.data as BillingResult;
		if (result.isSuccess) {
			OnProcessingPurchasedProduct (result.purchase);
		} else {
			// A failed purchase with response 7 is still consumed, which leads through
			// OnProductConsumed to the reward.
			if (result.response == 7) {
				AndroidMessage.Create ("Consumimos", result.purchase.SKU);
				consume (result.purchase.SKU);
			} else {

				// Any other failure only hides the request panel and shows the response code.
				GameManager.Instance.SelectLevelDirector.PanelRequest.SetActive(false);

				AndroidMessage.Create ("Product Purchase Failed", result.response.ToString ());
			}
		}
		Debug.Log ("Purchased Responce: " + result.response.ToString () + " " + result.message);
	}
	
	private static void OnProductConsumed(CEvent e) {
				BillingResult result = e.data as BillingResult;
				// The panel is hidden before the result is checked, so it closes on both success
				// and failure.
				GameManager.Instance.SelectLevelDirector.PanelRequest.SetActive(false);
				if (result.isSuccess) {
					OnProcessingConsumeProduct (result.purchase.SKU);
				} else {

			GameManager.Instance.SelectLevelDirector.PanelRequest.SetActive(false);

					AndroidMessage.Create ("Product Cousume Failed", result.response.ToString ());
				}

				Debug.Log ("Cousume Responce: " + result.response.ToString () + " " + result.message);
	}
	
	private static void OnBillingConnected(CEvent e) 
	{
		BillingResult result = e.data as BillingResult;
		
		// Removed on first call, so only one setup result is handled.
		Singletone<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_billing_setup_finished", OnBillingConnected);
		
		if(result.isSuccess) {
			// If setup fails, nothing more is requested and isInited stays false.
			Singletone<AndroidInAppPurchaseManager>.instance.retrieveProducDetails ();
			Singletone<AndroidInAppPurchaseManager>.instance.addEventListener ("on_retrieve_produc_finished", OnRetriveProductsFinised);	
		} 

		Debug.Log ("Connection Responce: " + result.response.ToString () + " " + result.message);
	}
	
	private static void OnRetriveProductsFinised(CEvent e) 
	{
		BillingResult result = e.data as BillingResult;
		
		// Removed on first call, like the setup handler, so product retrieval is handled once.
		Singletone<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_retrieve_produc_finished", OnRetriveProductsFinised);
		
		if(result.isSuccess) {
			_isInited = true;
		}
		Debug.Log ("Connection Responce: " + result.response.ToString () + " " + result.message);
	}
}
