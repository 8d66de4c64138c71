/*
 * Tests of the store panel opened from the map. They cover its fade in and out, tab switching,
 * trading plankton for batteries, in-app purchases that either fail or credit plankton and turn
 * ads off, batteries from invites and video ads, the battery countdown, and using a battery. Store
 * reaches the panel through the select-level director, and OpenStore clicks the store button and
 * waits 20 frames for the fade to finish.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static PanelStore Store { get { return Play.Game.SelectLevelDirector.PanelStore; } }

	static Play OpenStore(System.Action saved = null) { return Play.Map(saved).Do("click ButtonStore", "frames 20"); }

	[Fact]
	public void StoreFadesInOnTheBatteriesTabWithNoCountdownWhileThereAreBatteries()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map().Do("click ButtonStore", "frames 5");
		// Five frames in, the panel is still fading; at 20 frames it is fully visible.
		Assert.InRange(Store.GetComponent<UIPanel>().alpha, 0.01f, 0.99f);
		play.Do("frames 15");
		Assert.Equal(1f, Store.GetComponent<UIPanel>().alpha);
		// The countdown stays hidden because the default 10 batteries are still there.
		Assert.False(Store.NextBattery.activeSelf);
		Assert.True(Store.PanelBatteries.gameObject.activeSelf);
		Assert.False(Store.PanelPlactons.gameObject.activeSelf);
		play.Do("click ButtonPlactons");
		Assert.True(Store.PanelPlactons.gameObject.activeSelf);
		Assert.False(Store.PanelBatteries.gameObject.activeSelf);
		// The active tab button turns red and the other one white.
		Assert.Equal(Color.red, Store.ButtonPlactons.color);
		Assert.Equal(Color.white, Store.ButtonBatteries.color);
	}

	[Fact]
	public void BuyingBatteriesTradesPlanktonAndAShortfallChangesNothing()
	{
		if (Fresh.Elsewhere(this)) return;
		// With 2500 plankton, the second pack adds 12 batteries: 10 + 12 = 22, and 500 plankton
		// remain, so that pack costs 2000.
		Play play = OpenStore(() => PlayerPrefs.SetInt("TotalPlacton", 2500)).Do("click ButtonBat2");
		Assert.Equal(22, Play.Game.NumBateries);
		Assert.Equal(500, PlayerPrefs.GetInt("TotalPlacton", 0));
		// The bought batteries are also added to the not-yet-updated count.
		Assert.Equal(12, PlayerPrefs.GetInt("BateriasNoActualizadas", 0));
		Assert.Equal("22", Play.Get<UILabel>("LabelBatteries").text);
		Assert.Contains("[popup] Store: You got 12 batteries!", play.Log);
		// The store closed after the purchase and is reopened before the first pack is tried.
		play.Do("frames 20", "click ButtonStore", "frames 20", "click ButtonBat1", "frames 20");
		// 500 plankton is not enough for the first pack, so both counts stay the same and the
		// store stays open.
		Assert.Contains("[popup] Error: You don't have enough plankton.", play.Log);
		Assert.Equal(22, Play.Game.NumBateries);
		Assert.Equal(500, Play.Game.TotalPlacton);
		Assert.True(Store.gameObject.activeSelf);
	}

	[Fact]
	public void AnUnpaidPurchaseClosesTheRequestWithTheFailurePopupAndCreditsNothing()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = OpenStore().Do("click ButtonPlactons", "click ButtonItem1");
		// The request panel shows while the purchase is pending and is gone three frames later.
		Assert.True(Play.Game.SelectLevelDirector.PanelRequest.activeSelf);
		play.Do("frames 3");
		Assert.False(Play.Game.SelectLevelDirector.PanelRequest.activeSelf);
		Assert.Contains("[popup] Product Purchase Failed: 1", play.Log);
		// A failed purchase adds no plankton and leaves ads enabled.
		Assert.Equal(0, Play.Game.TotalPlacton);
		Assert.True(Play.Game.IsEnableAds);
	}

	[Fact]
	public void APaidPurchaseIsConsumedCreditsPlanktonAndTurnsAdsOff()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = OpenStore().Do("click ButtonPlactons");
		// Setting Pays makes the purchase manager report success.
		Singletone<AndroidInAppPurchaseManager>.instance.Pays = true;
		play.Do("click ButtonItem3", "frames 3");
		Assert.Equal(5000, PlayerPrefs.GetInt("TotalPlacton", 0));
		Assert.False(PlayerPrefsX.GetBool("EnableAds", true));
		Assert.False(Play.Game.SelectLevelDirector.PanelRequest.activeSelf);
		// The banner is removed first, then the event is logged, then the popup appears.
		Assert.Contains("[ad] banner removed\n[fb] COMPRA REALIZADA OK\n[popup] Store: You got 5000 plankton, and no more ads!", play.Log);
	}

	[Fact]
	public void InvitingFriendsOrWatchingAVideoGivesABattery()
	{
		if (Fresh.Elsewhere(this)) return;
		// A saved session file makes the invite count as logged in, so it gives a battery and 10
		// becomes 11.
		Play play = OpenStore(() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "facebook_session"), "100000000000001")).Do("click ButtonInvite", "frames 2");
		Assert.Equal(11, Play.Game.NumBateries);
		Assert.False(Play.Game.SelectLevelDirector.PanelRequest.activeSelf);
		play.Do("click ButtonVideoAd", "frames 2");
		Assert.Equal(12, PlayerPrefs.GetInt("NumBateries", 0));
		// The invite and the video each add one, both to the battery count of 12 and to the
		// not-yet-updated count of 2.
		Assert.Equal(2, Play.Game.BateriasNoActualizadas);
		Assert.Contains("[popup] Store: You got 1 battery!", play.Log);
	}

	[Fact]
	public void AnInviteWhileLoggedOutGivesNothing()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = OpenStore().Do("click ButtonInvite", "frames 2");
		Assert.Equal(10, Play.Game.NumBateries);
		Assert.False(Play.Game.SelectLevelDirector.PanelRequest.activeSelf);
		Assert.DoesNotContain("[popup]", play.Log);
		Assert.DoesNotContain("[exception]", play.Log);
	}

	[Fact]
	public void ClosingTheStoreFadesItOut()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = OpenStore().Do("click ButtonCloseStore", "frames 5");
		Assert.InRange(Store.GetComponent<UIPanel>().alpha, 0.01f, 0.99f);
		play.Do("frames 15");
		Assert.False(Store.gameObject.activeSelf);
	}

	[Fact]
	public void AtZeroBatteriesTheCountdownRunsAndABatteryComesTenMinutesAfterTheLast()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = OpenStore(() =>
		{
			PlayerPrefs.SetInt("NumBateries", 0);
			// The last battery came 590 seconds ago, so about ten seconds remain; the pattern
			// accepts 9 or 10 to allow for rounding.
			PlayerPrefs.SetFloat("LastTimeBattery", Play.Now - 590);
		});
		Assert.True(Store.NextBattery.activeSelf);
		Assert.Matches("^00:(09|10)$", Store.LabelNextBattery.text);
		// Moving the last battery back to 600 seconds ago makes the next frame grant one, update
		// both labels and hide the countdown.
		Play.Game.lastTimeBattery = Play.Now - 600;
		play.Do("frames 1");
		Assert.Equal(1, PlayerPrefs.GetInt("NumBateries", 0));
		Assert.Equal(1, Play.Game.BateriasNoActualizadas);
		Assert.Equal("1", Play.Get<UILabel>("LabelBatteries").text);
		Assert.Equal("1", Play.Get<UILabel>("LabelBatteriesStore").text);
		Assert.False(Store.NextBattery.activeSelf);
	}

	[Fact]
	public void UsingABatteryRefillsTheLightAndTimesTheLastOne()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map(() =>
		{
			PlayerPrefs.SetInt("NumBateries", 1);
			PlayerPrefs.SetFloat("LightPercent", 40);
		}).Do("click ButtonUseBattery");
		// Using the only battery leaves 0, refills the light from 40 to 100, stores the time of
		// use within the last 2 seconds and sets the not-yet-updated count to -1.
		Assert.Equal(0, Play.Game.NumBateries);
		Assert.Equal(100f, PlayerPrefs.GetFloat("LightPercent"));
		Assert.InRange(PlayerPrefs.GetFloat("LastTimeBattery"), Play.Now - 2, Play.Now);
		Assert.Equal(-1, PlayerPrefs.GetInt("BateriasNoActualizadas", 0));
		play.Do("frames 1");
		// The labels show the new count only after a frame.
		Assert.Equal("0", Play.Get<UILabel>("LabelLightBatteries").text);
		Assert.Equal("0", Play.Get<UILabel>("LabelBatteries").text);
	}

	[Fact]
	public void NoBatteryIsUsedWhenThereIsNoneOrOutsidePlayAndTheMap()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map(() =>
		{
			PlayerPrefs.SetInt("NumBateries", 0);
			PlayerPrefs.SetFloat("LastTimeBattery", Play.Now);
		});
		Play.Game.LightPercentTotal = 50;
		play.Do("click ButtonUseBattery");
		// With no batteries, the light stays at 50.
		Assert.Equal(50f, Play.Game.LightPercentTotal);
		Play.Game.NumBateries = 3;
		// In the pause state, the 3 batteries and the light stay as they are.
		Play.Game.GameState = Structs.GameState.Pause;
		play.Do("click ButtonUseBattery");
		Assert.Equal(3, Play.Game.NumBateries);
		Assert.Equal(50f, Play.Game.LightPercentTotal);
	}
}
