/*
 * Tests of the main menu: leaving for the map through the loading scene, the reset button clearing
 * saved progress, the gift button following the rewards state, and the button sounds.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void PlayGoesThroughLoadSceneToTheLevelMap()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map().Do("state");
		// The banner is removed while the loading scene is up, before the map scene appears.
		Assert.Contains("[scene] LoadScene\n[ad] banner removed\n[scene] SelectLevelScene", play.Log);
		Assert.Contains("scene=SelectLevelScene game=SelectLevel", play.Log);
		Assert.DoesNotContain("[exception]", play.Log);
	}

	[Fact]
	public void ResetWipesSavedProgress()
	{
		if (Fresh.Elsewhere(this)) return;
		new Play(() => PlayerPrefs.SetInt("Level_Passed_1", 1), "frames 30", "click ButtonReset");
		Assert.False(PlayerPrefs.HasKey("Level_Passed_1"));
	}

	[Fact]
	public void GiftButtonFollowsTheRewardsStateAndOpensThem()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = new Play("frames 30");
		UISprite gift = Play.Get<UISprite>("ButtonGift");
		Assert.Equal("giftiz_logo", gift.spriteName);
		// Completing the rewards mission switches the button to its badge sprite within two
		// frames; clicking it opens the rewards and brings back the plain logo.
		GiftizBinding.missionComplete();
		play.Do("frames 2");
		Assert.Equal("giftiz_logo_badge", gift.spriteName);
		play.Do("click ButtonGift", "frames 2");
		Assert.Contains("[gift] rewards opened", play.Log);
		Assert.Equal("giftiz_logo", gift.spriteName);
	}

	[Fact]
	public void ButtonSoundsPlayOnTheirTriggerAndNotWithSoundOff()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = new Play("frames 30", "send ButtonGift OnHover true", "send ButtonGift OnHover false",
			"send ButtonFacebook OnPress true", "send ButtonFacebook OnPress false", "click ButtonReset");
		// These five commands log exactly three Click sounds, so not every sent event plays one.
		Assert.Equal(3, Regex.Matches(play.Log, @"\[sound\] Click").Count);
		Play.Game.IsSoundOn = false;
		play.Do("click ButtonReset", "send ButtonGift OnHover true");
		// With sound off, the same kinds of input leave the count at three.
		Assert.Equal(3, Regex.Matches(play.Log, @"\[sound\] Click").Count);
	}
}
