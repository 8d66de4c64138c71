// Stand-ins for the ad and reward plug-ins (MoPub, AdBuddiz, Unity Ads, Giftiz): they print what
// they would show. A video always plays to the end; the Giftiz button shows Normal until a
// mission is completed, then Badge until it is clicked.
using System;
using UnityEngine;

public enum MoPubAdPlacement { TopRight, BottomCenter }

public static class MoPubAndroid
{
	static bool banner;

	public static void createBanner(string adUnitId, MoPubAdPlacement placement)
	{
		banner = true;
		Engine.Log("[ad] banner at " + placement);
	}

	public static void destroyBanner()
	{
		if (banner)
			Engine.Log("[ad] banner removed");
		banner = false;
	}
}

public static class AdBuddizBinding
{
	public static void SetAndroidPublisherKey(string publisherKey) { }
	public static void CacheAds() { }
}

public static class GiftizBinding
{
	public enum GiftizButtonState { Empty, Normal, Badge, Attention }

	public static GiftizButtonState giftizButtonState = GiftizButtonState.Normal;

	public static void missionComplete()
	{
		Engine.NextFrame(() => giftizButtonState = GiftizButtonState.Badge);
	}

	public static void buttonClicked()
	{
		Engine.Log("[gift] rewards opened");
		Engine.NextFrame(() => giftizButtonState = GiftizButtonState.Normal);
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Show(string zoneId, ShowOptions options)
		{
			Engine.Log("[ad] video");
			Engine.NextFrame(() => { if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished); });
		}
	}
}
