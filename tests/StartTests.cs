/*
 * Tests of start-up: the route through the loading scene to the menu with its music and initial
 * state, Spanish texts under an es-ES UI culture, Escape quitting from the menu, and stars and
 * unlocks computed from saved progress.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartGoesThroughLoadSceneToTheMenuWithItsMusic()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = new Play("frames 50", "state");
		Assert.Contains("[scene] LoadScene\n[scene] MenuScene\n[sound] MainMenu (loop)", play.Log);
		// A fresh start reports 10 batteries, full light, no plankton or stars, 5 levels and 43
		// texts, with "Play" on the play button.
		Assert.Contains("[state] scene=MenuScene game=MainMenu batteries=10 light=100.0 plankton=0 stars=0 levels=5 texts=43 \"Play\"", play.Log);
		Assert.DoesNotContain("[exception]", play.Log);
	}

	[Fact]
	public void SpanishCultureLoadsTheSpanishTexts()
	{
		if (Fresh.Elsewhere(this)) return;
		CultureInfo before = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
		try
		{
			Play play = new Play("frames 50", "state");
			Assert.Contains("\"Jugar\"", play.Log);
			Assert.Equal("Jugar", GameObject.Find("ButtonPlayLabel").GetComponent<UILabel>().text);
		}
		finally
		{
			// Restoring the culture in finally keeps es-ES from leaking into other tests, even
			// when an assertion fails.
			CultureInfo.CurrentUICulture = before;
		}
	}

	[Fact]
	public void EscapeOnTheMenuQuitsBeforeLaterCommands()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = new Play("frames 50", "key Escape", "frames 2");
		Assert.True(Engine.QuitRequested);
		// The log ends with the quit entry, so the two frames after Escape add nothing to it.
		Assert.EndsWith("[quit]\n", play.Log);
	}

	[Fact]
	public void SavedProgressIsLoadedWithStarsFromBestScoresAndTheNextLevelOpen()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = new Play();
		PlayerPrefs.SetInt("NumBateries", 3);
		PlayerPrefs.SetInt("Level_BestScore_1", 30);
		PlayerPrefs.SetInt("Level_Passed_1", 1);
		PlayerPrefs.SetInt("Level_BestScore_2", 20);
		// LoadingData is called by hand so it reads the values written after start-up.
		Play.Game.LoadingData();
		Assert.Equal(3, Play.Game.NumBateries);
		// Best scores of 30 and 20 give 3 and 2 stars, and level 3 has none. Level 2 is open
		// because level 1 passed; level 3 is not, because no pass is saved for level 2. The total
		// is 3 + 2 = 5.
		Assert.Equal(new[] { 3, 2, 0 }, Play.Game.listLevels.GetRange(0, 3).ConvertAll(l => l.starsGet));
		Assert.Equal(new[] { true, true, false }, Play.Game.listLevels.GetRange(0, 3).ConvertAll(l => l.IsActive));
		Assert.Equal(5, Play.Game.TotalStars);
	}
}
