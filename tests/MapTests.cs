/*
 * Tests of the level-select map; Progress stores passes and best scores before the map loads. They
 * check each level's number, background and star sprites, the pulsing tween on the next level to
 * play, the map centring on that level, the stars still needed by locked levels, drag limits, the
 * menu music restart, and the level panel's open, play and close paths.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>Levels 1 and 2 passed with 3 and 2 stars: level 3 is the next to play, level 4 wants one star more.</summary>
	static void Progress()
	{
		PlayerPrefs.SetInt("Level_Passed_1", 1);
		PlayerPrefs.SetInt("Level_BestScore_1", 30);
		PlayerPrefs.SetInt("Level_Passed_2", 1);
		PlayerPrefs.SetInt("Level_BestScore_2", 20);
	}

	/// <summary>
	/// Finds the map button named "Level" plus the number; for example, Level(3) looks up "Level3".
	/// </summary>
	static LevelMenu Level(int n) { return Play.Get<LevelMenu>("Level" + n); }

	[Fact]
	public void MapShowsEachLevelWithItsStarsAndCentresOnTheNextToPlay()
	{
		if (Fresh.Elsewhere(this)) return;
		Play.Map(Progress).Do("frames 100");
		Assert.Equal("2", Level(2).LabelLevel.text);
		Assert.Equal("LevelPassed", Level(2).Background.spriteName);
		// A best score of 20 shows two filled stars and one hollow one, while level 1's best of 30
		// fills all three.
		Assert.Equal(new[] { "EstrellaLevelPeque", "EstrellaLevelPeque", "EstrellaHuecoPeque" }, new[] { Level(2).Star1.spriteName, Level(2).Star2.spriteName, Level(2).Star3.spriteName });
		Assert.Equal("EstrellaLevelPeque", Level(1).Star3.spriteName);
		// Level 3 is open but not yet passed, so it shows the off background, no stars and a
		// ping-pong scale tween.
		Assert.Equal("LevelOff", Level(3).Background.spriteName);
		Assert.False(Level(3).Star1.gameObject.activeSelf);
		TweenScale pulse = Level(3).Background.GetComponent<TweenScale>();
		Assert.True(pulse.enabled);
		Assert.Equal(UITweener.Style.PingPong, pulse.style);
		Vector3 map = Play.Get<MapSelectLevel>("Map").transform.localPosition;
		// The map is shifted by minus the next level's local position, which puts that level at
		// the centre.
		Assert.Equal(-Level(3).transform.localPosition.x, map.x, 1);
		Assert.Equal(-Level(3).transform.localPosition.y, map.y, 1);
	}

	[Fact]
	public void TheMapStartsTheMenuMusicAgainOnceItHasStopped()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map();
		// Stopping the menu music and reloading the map scene must start the music again, so the
		// log gets a second looping entry.
		SoundManager.Instance.StopClip(SoundsBank.Instance.MainMenu);
		Application.LoadLevel("SelectLevelScene");
		play.Do("frames 5");
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(play.Log, @"\[sound\] MainMenu \(loop\)").Count);
	}

	[Fact]
	public void LockedLevelsShowTheStarsStillMissing()
	{
		if (Fresh.Elsewhere(this)) return;
		Play.Map(Progress);
		Assert.True(Level(4).Unlock.activeSelf);
		Assert.Equal("1", Level(4).LabelStarsUnlock.text);
		// With the 5 stars from Progress, level 5 still lacks 3.
		Assert.Equal("3", Level(5).LabelStarsUnlock.text);
		Assert.False(Level(3).Unlock.activeSelf);
		// Locked levels get no pulse tween at all.
		Assert.Null(Level(4).Background.GetComponent<TweenScale>());
	}

	[Fact]
	public void DraggingALevelMovesTheMapWithinItsLimits()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map().Do("send Level2 OnDrag 100 50", "frames 100");
		Vector3 map = Play.Get<MapSelectLevel>("Map").transform.localPosition;
		// Without saved progress the map starts at 600,150, and a drag of 100,50 moves it by the
		// same amount.
		Assert.Equal(600 + 100, map.x, 1);
		Assert.Equal(150 + 50, map.y, 1);
		play.Do("send Level2 OnDrag 5000 -5000", "frames 100");
		map = Play.Get<MapSelectLevel>("Map").transform.localPosition;
		// A huge drag clamps the map to limits that depend on the screen size: 1280 minus half the
		// width, and half the height minus 860.
		Assert.Equal(1280 - Screen.width / 2f, map.x, 1);
		Assert.Equal(Screen.height / 2f - 860, map.y, 1);
	}

	[Fact]
	public void ClickingAnActiveLevelOpensItsPanelAndPlayLoadsTheLevel()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map(Progress).Do("click Level1", "frames 20");
		LevelSelectPanel panel = Play.Game.SelectLevelDirector.LevelPanel;
		Assert.True(panel.gameObject.activeSelf);
		Assert.Contains("[sound] OpenPanel", play.Log);
		// The panel shows level 1's saved best of 30, while the personal score and the social
		// scores stay hidden.
		Assert.Equal("30", panel.LabelScore.text);
		Assert.Equal(1f, panel.GetComponent<UIPanel>().alpha);
		Assert.False(panel.YourScore.activeSelf);
		Assert.False(panel.PanelScoresFacebook.gameObject.activeSelf);
		play.Do("click ButtonPlayLevel", "frames 40");
		Assert.Equal(1, Play.Game.CurrentLevel.numLevel);
		// Pressing play stops the menu music before the loading scene, and level 1 is loaded after
		// it.
		Assert.Contains("[sound] MainMenu stopped\n[scene] LoadScene", play.Log);
		Assert.Contains("Level_1", play.Log);
	}

	[Fact]
	public void ALockedLevelDoesNothingOnClick()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map(Progress).Do("click Level4", "frames 20");
		Assert.False(Play.Game.SelectLevelDirector.LevelPanel.gameObject.activeSelf);
		Assert.DoesNotContain("[sound] OpenPanel", play.Log);
	}

	[Fact]
	public void ClosingTheLevelPanelFadesItOutAndHidesIt()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map().Do("click Level1", "frames 20", "click ButtonCloseLevel", "frames 5");
		LevelSelectPanel panel = Play.Game.SelectLevelDirector.LevelPanel;
		// Five frames into closing, the alpha lies between shown and hidden; after fifteen more
		// frames the panel is disabled.
		Assert.InRange(panel.GetComponent<UIPanel>().alpha, 0.01f, 0.99f);
		play.Do("frames 15");
		Assert.False(panel.gameObject.activeSelf);
	}
}
