/*
 * Tests the Facebook login and its sync with the game's server. Each test drives a started game
 * with Play commands, then checks saved prefs, game state, the log and the server's answers. Every
 * test first calls Fresh.Elsewhere, which runs the same method inside a fresh copy of the game's
 * assemblies and returns true in the default context, so the test body itself runs only in that
 * copy. Server reads and writes the server's data directly, both to seed it before a run and to
 * check it after.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Login, the sync with the game's server, and friends on the map and in the level panel.</summary>
public class FacebookTests
{
	/// <summary>
	/// The logged-in user's id. The same digits go into the server queries, the session file, the
	/// cached picture name and the avatar lookups.
	/// </summary>
	const string Me = "100000000000001";

	static string Server(string service, string query)
	{
		string error;
		// The query is appended as it is, so callers pass the user id followed by any further
		// &-separated parameters. The error text is thrown away.
		return GameServer.Answer(new Uri("https://scores.example/services/" + service + ".php?iduser=" + query), out error);
	}

	static Play LoggedIn(Action saved = null, params string[] then)
	{
		// Waits 30 frames before clicking the login button and 60 after, then runs the caller's
		// further commands on the same Play.
		return new Play(saved, "frames 30", "click ButtonFacebook", "frames 60").Do(then);
	}

	static UserProfile Avatar(int level, string user)
	{
		// Only direct children of the LevelN object are searched. Null means that user has no
		// avatar on that level.
		foreach (Transform child in GameObject.Find("Level" + level).transform)
			if (child.GetComponent<UserProfile>() != null && child.GetComponent<UserProfile>().UserId == user)
				return child.GetComponent<UserProfile>();
		return null;
	}

	[Fact]
	public void LoginShowsConnectingThenMergesTheServersScoresAndBatteries()
	{
		// In the default context this returns at once, because Fresh.Elsewhere has already run
		// this method in a fresh copy.
		if (Fresh.Elsewhere(this)) return;
		Play play = new Play(() =>
		{
			// The server and the local prefs disagree on purpose. Level 1 is better on the server
			// (30 against 20), levels 2 and 3 are only or better local, and 2 unsynced batteries
			// are pending.
			Server("savehighscores", Me + "&level=1&fishes=1&best_score=30");
			Server("savehighscores", Me + "&level=3&fishes=0&best_score=10");
			Server("savebatteries", Me + "&batteries=5");
			PlayerPrefs.SetInt("Level_BestScore_1", 20);
			PlayerPrefs.SetInt("Level_BestScore_2", 5);
			PlayerPrefs.SetInt("Level_BestScore_3", 20);
			PlayerPrefs.SetInt("Level_NumFishesGet_3", 1);
			PlayerPrefs.SetInt("BateriasNoActualizadas", 2);
		}, "frames 30", "click ButtonFacebook", "frames 3");
		// The panel is checked only 3 frames after the click, while the login is still running, so
		// it can be seen open.
		GameObject connecting = Play.Game.MainMenuDirector.ConnectingFacebookPanel;
		Assert.True(connecting.activeSelf);
		play.Do("frames 60");
		Assert.Contains("[fb] logged in as Marina", play.Log);
		Assert.False(connecting.activeSelf);
		Assert.False(Play.Get<MainMenuManager>("MainPanel").ButtonFacebook.activeSelf);
		// The merge keeps the higher score of each level, so level 1 takes the server's 30 and its
		// fish.
		Assert.Equal(30, PlayerPrefs.GetInt("Level_BestScore_1", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("Level_NumFishesGet_1", 0));
		Assert.True(Play.Game.listLevels[1].IsPassed);
		Assert.True(Play.Game.listLevels[3].IsActive);
		Assert.False(Play.Game.listLevels[4].IsActive);
		// The server in turn receives the local values for levels 2 and 3, so all three levels end
		// with the best of both sides.
		Assert.Equal("{\"highscores\":[{\"Level\":\"1\",\"Fishes\":\"1\",\"Best_Score\":\"30\"},{\"Level\":\"2\",\"Fishes\":\"0\",\"Best_Score\":\"5\"},{\"Level\":\"3\",\"Fishes\":\"1\",\"Best_Score\":\"20\"}]}", Server("gethighscores", Me));
		// 17 matches the server's 5, plus the 10 the offline test keeps locally, plus the 2
		// pending.
		Assert.Equal(17, Play.Game.NumBateries);
		Assert.Equal("{\"batteries_android\":\"17\"}", Server("getbatteries", Me + "&field=batteries_android"));
		Assert.Equal(0, PlayerPrefs.GetInt("BateriasNoActualizadas", 0));
		Assert.DoesNotContain("[exception]", play.Log);
	}

	[Fact]
	public void AFailedRequestChangesNothingAndTheConnectingPanelStillCloses()
	{
		if (Fresh.Elsewhere(this)) return;
		// Set before the game starts, so every request of this run fails.
		GameServer.Online = false;
		Play play = LoggedIn(() => PlayerPrefs.SetInt("BateriasNoActualizadas", 2));
		Assert.False(Play.Game.MainMenuDirector.ConnectingFacebookPanel.activeSelf);
		Assert.False(Play.Game.IsLoadScoreUsers);
		// The local count stays at 10, and the 2 pending batteries stay pending for a later sync.
		Assert.Equal(10, Play.Game.NumBateries);
		Assert.Equal(2, PlayerPrefs.GetInt("BateriasNoActualizadas", 0));
		Assert.DoesNotContain("[exception]", play.Log);
	}

	[Fact]
	public void LoggedInAlreadyTheMenuHidesTheButtonAndSyncsOnceARun()
	{
		if (Fresh.Elsewhere(this)) return;
		// Play runs saved only after it has pointed GAME_DATA_PATH at a new folder. A session file
		// holding the user id there makes the game start already logged in.
		Play play = new Play(() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "facebook_session"), Me), "frames 60");
		Assert.False(Play.Get<MainMenuManager>("MainPanel").ButtonFacebook.activeSelf);
		Assert.True(Play.Game.IsLoadOnlineData);
		play.Do("click MainPanel OnLoginFacebook", "frames 60");
		// A login click on a run that has already synced must not sync again. The log must show
		// exactly one getbatteries request.
		Assert.Single(Regex.Matches(play.Log, "getbatteries"));
	}

	[Fact]
	public void AFinishedLevelAndUsedBatteriesAreSent()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = LoggedIn(null, "click ButtonPlay", "frames 40", "click ButtonUseBattery", "frames 3");
		// Using one of the 10 batteries is sent at once: the server holds 9 and nothing is left
		// pending.
		Assert.Equal("{\"batteries_android\":\"9\"}", Server("getbatteries", Me + "&field=batteries_android"));
		Assert.Equal(0, Play.Game.BateriasNoActualizadas);
		play.Do("click Level1", "frames 20", "click ButtonPlayLevel", "frames 40");
		// Placing the player at x 50, and then at x 1600 with 20 plankton collected, finishes
		// level 1 with a score of 20. The asserts that follow check this on the server and in the
		// level's scores.
		Play.Place(Play.Player, 50, 0);
		play.Do("frames 2");
		Play.Game.GameplayDirector.PlactonRecolected = 20;
		Play.Place(Play.Player, 1600, 0);
		play.Do("frames 3");
		Assert.Equal("{\"highscores\":[{\"Level\":\"1\",\"Fishes\":\"1\",\"Best_Score\":\"20\"}]}", Server("gethighscores", Me));
		Assert.Equal(20, Play.Game.listLevels[0].UserScores[Me]);
	}

	[Fact]
	public void ALaterRunSyncsWithWhatTheServerKept()
	{
		// The test takes two runs, each in its own copy. In the default context the first call
		// runs UsesTwoBatteries and the second runs this method. Inside a copy the first call
		// returns false, so && skips the second call and the body runs.
		if (Fresh.Elsewhere(this, nameof(UsesTwoBatteries)) && Fresh.Elsewhere(this)) return;
		// The environment is process-wide. The first run's save folder is read here, before the
		// new Play sets a fresh one, and put back inside saved, so this run starts from the first
		// run's saves and session.
		string saves = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		new Play(() => Environment.SetEnvironmentVariable("GAME_DATA_PATH", saves), "frames 60");
		Assert.True(FB.IsLoggedIn);
		// 8 is the 10 at the start less the two batteries the first run used, both locally and on
		// the server.
		Assert.Equal(8, Play.Game.NumBateries);
		Assert.Equal("{\"batteries_android\":\"8\"}", Server("getbatteries", Me + "&field=batteries_android"));
	}

	/// <summary>The first run of ALaterRunSyncsWithWhatTheServerKept.</summary>
	void UsesTwoBatteries()
	{
		LoggedIn(null, "click ButtonPlay", "frames 40", "click ButtonUseBattery", "frames 3", "click ButtonUseBattery", "frames 3");
	}

	[Fact]
	public void BatteriesBoughtAreSentWhenTheStoreCloses()
	{
		if (Fresh.Elsewhere(this)) return;
		// 1000 plankton pays for the purchase. The server's 15 is 5 more than the starting 10.
		LoggedIn(() => PlayerPrefs.SetInt("TotalPlacton", 1000), "click ButtonPlay", "frames 40", "click ButtonStore", "frames 20", "click ButtonBat1", "frames 20");
		Assert.Equal("{\"batteries_android\":\"15\"}", Server("getbatteries", Me + "&field=batteries_android"));
		Assert.Equal(0, PlayerPrefs.GetInt("BateriasNoActualizadas", 0));
	}

	[Fact]
	public void ABatteryThatCouldNotBeSentStaysUnsynced()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = LoggedIn(null, "click ButtonPlay", "frames 40");
		// The game goes offline only after login, so only the battery use fails.
		GameServer.Online = false;
		play.Do("click ButtonUseBattery", "frames 3");
		// The failed send is kept as -1 pending, to be applied at a later sync.
		Assert.Equal(-1, PlayerPrefs.GetInt("BateriasNoActualizadas", 0));
	}

	[Fact]
	public void ThePlayerAndFriendsWithScoresGetAvatarsOnTheMap()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = LoggedIn(() =>
		{
			PlayerPrefs.SetInt("Level_Passed_1", 1);
			PlayerPrefs.SetInt("Level_BestScore_1", 20);
		}, "click ButtonPlay", "frames 200");
		UserProfile me = Avatar(2, Me);
		Assert.True(me.IsMainPlayer);
		Assert.Equal("MarcoFB1", me.SpriteFrame.spriteName);
		// Avatars sit 40 to the side of their level object and 50 above it: the player at -40
		// here, a friend at +40 on level 1.
		Assert.Equal(new Vector3(-40, 50, 0), me.transform.localPosition);
		Assert.Equal("MarcoFB2", Avatar(2, "100000000000002").SpriteFrame.spriteName);
		Assert.Equal(new Vector3(40, 50, 0), Avatar(1, "100000000000003").transform.localPosition);
		Assert.NotNull(Avatar(1, "100000000000005"));
		Assert.Null(Avatar(1, "100000000000004"));
		Assert.Equal(1, FacebookManager.friends["100000000000005"].score);
		Assert.True(me.IsTextureLoaded && Avatar(2, "100000000000002").IsTextureLoaded);
		// The player's picture is also cached in the save folder, in a file named after the user
		// id.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "picture_" + Me + ".png")));
	}

	[Fact]
	public void TheLevelPanelListsTheNonZeroScoresOfThePlayerAndFriends()
	{
		if (Fresh.Elsewhere(this)) return;
		// The player's server score of 25 on level 1 is seeded before login, so it shows among the
		// friends' scores.
		Play play = LoggedIn(() => Server("savehighscores", Me + "&level=1&fishes=1&best_score=25"), "click ButtonPlay", "frames 60", "click Level1", "frames 20");
		PanelScoresFacebook scores = Play.Game.SelectLevelDirector.LevelPanel.PanelScoresFacebook;
		Assert.True(scores.gameObject.activeSelf);
		// Rows come in ascending score order (10, 25, 30). Only three users have non-zero scores,
		// so the last two rows stay hidden.
		Assert.Equal(new[] { "Delfina 10", "Marina 25", "Coral 30" }, new[] { scores.ScoreFB1, scores.ScoreFB2, scores.ScoreFB3 }.Select(s => s.LabelUser.text + " " + s.LabelTime.text));
		Assert.NotNull(scores.ScoreFB3.TextureAvatar.mainTexture);
		Assert.False(scores.ScoreFB4.gameObject.activeSelf);
		Assert.False(scores.ScoreFB5.gameObject.activeSelf);
	}
}
