/*
 * Gameplay tests that reach each object by placing the player at its coordinates and running a
 * couple of frames so the touch registers. They cover plankton and the powered state, toxic waste,
 * stars, the companion fish and how hits are handled, the conch, the timed door and its switch,
 * the current, the tutorial panel, and the level end with its scoring, saved bests and navigation.
 * Run and WithCompanion shorten the lookup of the gameplay director and the common start in which
 * one companion has already been picked up.
 */
using Structs;
using UnityEngine;
using Xunit;

/// <summary>Pickups, the companion fish, damage, the conch, switches, doors, currents, the tutorial and the end.</summary>
public class PlayTests
{
	/// <summary>
	/// Read again on each use, so it follows the director of whichever scene is loaded now.
	/// </summary>
	static GameplayDirector Run { get { return Play.Game.GameplayDirector; } }

	static Play WithCompanion(System.Action saved = null)
	{
		Play play = Play.Level(saved);
		// The companion fish sits at 50,0; the two frames let the pickup happen before the test
		// goes on.
		Play.Place(Play.Player, 50, 0);
		return play.Do("frames 2");
	}

	[Fact]
	public void PlanktonAddsTenAndAtAHundredPowersTheFish()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		// The first plankton is at -240,0 and adds 10.
		Play.Place(Play.Player, -240, 0);
		play.Do("frames 2");
		Assert.Equal(10, Run.PlactonRecolected);
		Assert.Contains("[sound] PickPlacton", play.Log);
		Assert.Null(GameObject.Find("Placton1"));
		Assert.False(Play.Player.sprite.GetComponent<TweenScale>().enabled);
		// Starting from 90, the plankton at -210,0 brings the count to exactly 100, at which point
		// the sprite starts its scale tween and changes colour.
		Run.PlactonRecolected = 90;
		Play.Place(Play.Player, -210, 0);
		play.Do("frames 20");
		Assert.Equal(100, Run.PlactonRecolected);
		Assert.True(Play.Player.sprite.GetComponent<TweenScale>().enabled);
		Assert.NotEqual(Color.white, Play.Player.sprite.color);
	}

	[Fact]
	public void ToxicWasteHurts()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, -150, 60);
		play.Do("frames 2");
		// Without power, touching the waste at -150,60 plays the pickup sound and then the hurt
		// sound, and with no companion the game ends.
		Assert.Contains("[sound] PickPollution\n[sound] Ouch", play.Log);
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
	}

	[Fact]
	public void ToxicWasteFeedsAPoweredFish()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		// 90 plus the plankton at -240 reaches 100; the waste then adds 50, giving 150, with no
		// pollution sound and no damage.
		Run.PlactonRecolected = 90;
		Play.Place(Play.Player, -240, 0);
		play.Do("frames 2");
		Play.Place(Play.Player, -150, 60);
		play.Do("frames 2");
		Assert.Equal(150, Run.PlactonRecolected);
		Assert.Equal(GameState.Play, Play.Game.GameState);
		Assert.DoesNotContain("PickPollution", play.Log);
	}

	[Fact]
	public void AStarIsTakenWithItsEffectAndTellsItsListeners()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Torch torch = Play.Get<Torch>("Torch");
		Assert.False(torch.ParticleFire.activeSelf);
		// The torch starts unlit and lights up once the star is taken.
		Assert.False(torch.TorchLight.gameObject.activeInHierarchy);
		Play.Place(Play.Player, -50, 0);
		play.Do("frames 2");
		Assert.Contains("[sound] PickStar", play.Log);
		Assert.NotNull(GameObject.Find("PickupStars(Clone)"));
		Assert.Null(GameObject.Find("Star"));
		Assert.True(torch.ParticleFire.activeSelf);
		Assert.True(torch.TorchLight.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ACompanionJoinsFollowsAndIsLostInsteadOfTheGame()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = WithCompanion();
		LittleFish companion = Play.Get<LittleFish>("LittleFish");
		Assert.Equal(1, Run.FishesRecolected);
		Assert.True(companion.IsActive);
		Assert.Equal("LittleFishSwiming", companion.animatorFish.CurrentClip);
		Assert.Contains("[sound] PickFish", play.Log);
		Assert.True(Play.Get<Torch>("Torch").ParticleFire.activeSelf);
		Play.Place(Play.Player, -100, -100);
		play.Do("frames 500");
		// After 500 frames the companion trails the player by about 10 units to the left, to
		// within 8 units.
		Assert.InRange(Vector3.Distance(companion.transform.position, Play.Player.transform.position - new Vector3(10, 0, 0)), 0f, 8f);
		// The companion counts toward the level's star total, shown as 1/1.
		Assert.Equal("1/1", Play.Get<UILabel>("LabelStars").text);
		// The hazard at 650,-60 takes the companion instead of ending the game: the count drops to
		// 0 and Ouch2 plays.
		Play.Place(Play.Player, 650, -60);
		play.Do("frames 2");
		Assert.Equal(0, Run.FishesRecolected);
		Assert.Contains("[sound] Ouch2", play.Log);
		Assert.Equal(GameState.Play, Play.Game.GameState);
	}

	[Fact]
	public void AHitWithoutCompanionsEndsTheGameAndRetryReloadsTheLevel()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 650, -60);
		play.Do("frames 2");
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
		Assert.Equal(PlayerState.Dead, Play.Player.State);
		Assert.Equal("Dead", Play.Player.spriteAnimator.CurrentClip);
		Assert.True(Play.Get<GameOverPanel>("GameOverPanel").gameObject.activeSelf);
		play.Do("click ButtonRetryGameOver", "frames 40");
		// Retry reloads through the loading scene, so the log ends with the same entries as a
		// fresh level start.
		Assert.EndsWith("[scene] LoadScene\n[ad] banner removed\n[scene] Level_1\n[ad] banner at TopRight\n[sound] MainTheme (loop)\n", play.Log);
		Assert.Equal(GameState.Play, Play.Game.GameState);
	}

	[Fact]
	public void ExitFromGameOverGoesToTheMap()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		// The hazard at 650,60 ends the game, so the game-over panel's exit button can take the
		// player to the map.
		Play.Place(Play.Player, 650, 60);
		play.Do("frames 1", "click ButtonExitGameOver", "frames 40");
		Assert.Contains("[sound] Ouch", play.Log);
		Assert.Equal("SelectLevelScene", Application.loadedLevelName);
		Assert.Equal(GameState.SelectLevel, Play.Game.GameState);
	}

	[Fact]
	public void FlashingAfterAHitProtectsForAWhile()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = WithCompanion();
		Play.Place(Play.Player, 650, -60);
		play.Do("frames 2");
		// The hit that took the companion starts flashing, and while it lasts the second hazard
		// does no harm.
		Assert.True(Play.Player.isFlashing);
		Play.Place(Play.Player, 650, 60);
		play.Do("frames 2");
		Assert.Equal(GameState.Play, Play.Game.GameState);
		// 200 frames outlast the flashing; after that, a hit with no companion left ends the game.
		play.Do("frames 200");
		Assert.False(Play.Player.isFlashing);
		Play.Place(Play.Player, 650, -60);
		play.Do("frames 2");
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
	}

	[Fact]
	public void TheActionOverTheConchShrinksTheFishIntoItAndAgainBringsItOut()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		// The conch is at 150,-60; standing five units off still reaches it, and going in snaps
		// the fish to the conch's centre at 0.2 scale.
		Play.Place(Play.Player, 145, -55);
		play.Do("frames 2", "click ButtonAction", "frames 60");
		Assert.Equal(PlayerState.ConchProtected, Play.Player.State);
		Assert.Equal(0.2f, Play.Player.transform.localScale.x, 2);
		Assert.Equal(new Vector3(150, -60, 0), Play.Player.transform.position);
		Assert.Equal(1f, Play.Get<Conch>("Conch").spriteProtection.color.a, 2);
		// A second action brings the fish out at full scale and fades the protection sprite back
		// to zero alpha.
		play.Do("click ButtonAction", "frames 60");
		Assert.Equal(PlayerState.Idle, Play.Player.State);
		Assert.Equal(1f, Play.Player.transform.localScale.x, 2);
		Assert.Equal(0f, Play.Get<Conch>("Conch").spriteProtection.color.a, 2);
	}

	[Fact]
	public void TheActionOverASwitchOpensItsTimedDoorWithAClockUntilItCloses()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Door door = Play.Get<Door>("Door");
		// The switch is at 250,60; its door opens, the wall's collider turns off and the wall
		// fades below 0.1 alpha.
		Play.Place(Play.Player, 250, 60);
		play.Do("frames 2", "click ButtonAction", "frames 30");
		Assert.Contains("[sound] OpenSwith", play.Log);
		Assert.True(door.IsOpen);
		Assert.False(door.Wall.collider.enabled);
		Assert.True(door.Wall.color.a < 0.1f);
		// After the switch is used, the watercourse is inactive.
		Assert.False(Play.Get<Watercourse>("Watercourse").IsActive);
		Clock clock = Play.Get<Clock>("Clock(Clone)");
		// A clock clone appears next to the switch, reading 4.
		Assert.Equal("4", clock.timeText.text);
		Assert.Equal(new Vector3(237, 60, 0), clock.transform.position);
		// After 230 frames the door has closed: the wall collides again, the close sound plays and
		// the clock is gone.
		play.Do("frames 230");
		Assert.False(door.IsOpen);
		Assert.True(door.Wall.collider.enabled);
		Assert.Contains("[sound] CloseDoor", play.Log);
		Assert.Null(GameObject.Find("Clock(Clone)"));
	}

	[Fact]
	public void PassingThroughATimedDoorKeepsItOpenAndASwitchNeedsThePlayerOverIt()
	{
		if (Fresh.Elsewhere(this)) return;
		// ButtonToggle pressed away from the switch leaves the door shut.
		Play play = Play.Level().Do("click ButtonToggle");
		Door door = Play.Get<Door>("Door");
		Assert.False(door.IsOpen);
		Play.Place(Play.Player, 250, 60);
		play.Do("frames 2", "click ButtonToggle");
		Assert.True(door.IsOpen);
		// Standing in the doorway at 350,0 keeps the door open for 300 frames, longer than the 230
		// after which it closes when nobody is in it.
		Play.Place(Play.Player, 350, 0);
		play.Do("frames 300");
		Assert.True(door.IsOpen);
	}

	[Fact]
	public void ACurrentPushesThePlayerAndBodiesUntilSwitchedOff()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Transform rock = GameObject.Find("Rock").transform;
		// The current near 470,-30 carries both the player and the rock to the right within 50
		// frames.
		Play.Place(Play.Player, 470, -30);
		play.Do("frames 50");
		Assert.True(rock.position.x > 510);
		float x = Play.Player.transform.position.x;
		Assert.True(x > 471);
		// After ExternalEvent and 300 frames the current is off, so a player placed at the same
		// spot stays within a unit of it.
		play.Do("send Watercourse ExternalEvent", "frames 300");
		Play.Place(Play.Player, 470, -30);
		play.Do("frames 200");
		Assert.InRange(Play.Player.transform.position.x, 469f, 471f);
	}

	[Fact]
	public void TheTutorialShowsOnceClosesByItselfAndOnAClick()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		GameObject tutorial = Play.Game.GameplayDirector.GameplayHUDDirector.TutorialPanel;
		Assert.False(tutorial.activeSelf);
		// The tutorial trigger is at -350,0.
		Play.Place(Play.Player, -350, 0);
		play.Do("frames 2");
		Assert.True(tutorial.activeSelf);
		play.Do("frames 150");
		Assert.False(tutorial.activeSelf);
		// Leaving and coming back to the trigger does not show the tutorial again.
		Play.Place(Play.Player, -400, 100);
		play.Do("frames 2");
		Play.Place(Play.Player, -350, 0);
		play.Do("frames 2");
		Assert.False(tutorial.activeSelf);
		// After being reopened by hand, the panel closes both on a click on itself and on its
		// close button.
		tutorial.SetActive(true);
		play.Do("click TutorialPanel");
		Assert.False(tutorial.activeSelf);
		tutorial.SetActive(true);
		play.Do("click ButtonCloseTutorial");
		Assert.False(tutorial.activeSelf);
	}

	[Fact]
	public void ReachingTheEndScoresPlanktonTimesFishesSavesTheBestsAndContinueGoesOn()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = WithCompanion();
		// With one companion and 20 plankton, the score is 20 × 1 = 20.
		Run.PlactonRecolected = 20;
		// The level end is at 1600,0.
		Play.Place(Play.Player, 1600, 0);
		play.Do("frames 2");
		Assert.Equal(GameState.LevelEnded, Play.Game.GameState);
		Assert.Contains("[sound] EndLevel", play.Log);
		Assert.Equal(PlayerState.EnterDoor, Play.Player.State);
		Assert.Equal("DoorEnd", Play.Get<tk2dSpriteAnimator>("End").CurrentClip);
		Assert.Equal(new[] { "20", "1", "20" }, new[] { Play.Get<UILabel>("LabelPlactonEnd").text, Play.Get<UILabel>("LabelFishesEnd").text, Play.Get<UILabel>("LabelScoreEnd").text });
		Assert.Equal(20, PlayerPrefs.GetInt("Level_BestScore_1", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("Level_NumFishesGet_1", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("Level_Passed_1", 0));
		Assert.Equal(20, PlayerPrefs.GetInt("TotalPlacton", 0));
		// A best of 20 gives level 1 two stars, which is also the running total, and opens level
		// 2.
		Assert.Equal(2, Play.Game.listLevels[0].starsGet);
		Assert.Equal(2, Play.Game.TotalStars);
		Assert.True(Play.Game.listLevels[1].IsActive);
		play.Do("frames 300");
		// Entering the end door moves the player to 1620,0 and shrinks it to 0.1 scale.
		Assert.Equal(new Vector3(1620, 0, 0), Play.Player.transform.position);
		Assert.Equal(0.1f, Play.Player.transform.localScale.x, 2);
		play.Do("click ButtonNext", "frames 40");
		Assert.Equal("Level_2", Application.loadedLevelName);
		Assert.Equal(2, Play.Game.CurrentLevel.numLevel);
	}

	[Fact]
	public void AWorseRunKeepsTheBestsAndThePassAndRepeatAndMenuWork()
	{
		if (Fresh.Elsewhere(this)) return;
		// Saved bests of 30 points and one fish, with level 1 already passed.
		Play play = Play.Level(() =>
		{
			PlayerPrefs.SetInt("Level_BestScore_1", 30);
			PlayerPrefs.SetInt("Level_NumFishesGet_1", 1);
			PlayerPrefs.SetInt("Level_Passed_1", 1);
		});
		Play.Place(Play.Player, 1600, 0);
		play.Do("frames 2");
		// Reaching the end with nothing collected scores 0, which leaves the saved bests, the pass
		// and the 3 stars from the best of 30 unchanged.
		Assert.Equal("0", Play.Get<UILabel>("LabelScoreEnd").text);
		Assert.Equal(30, PlayerPrefs.GetInt("Level_BestScore_1", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("Level_NumFishesGet_1", 0));
		Assert.True(Play.Game.CurrentLevel.IsPassed);
		Assert.Equal(3, Play.Game.TotalStars);
		// Repeat ends the log with a fresh start of level 1.
		play.Do("click ButtonRepeat", "frames 1");
		Assert.EndsWith("[scene] Level_1\n[ad] banner at TopRight\n[sound] MainTheme (loop)\n", play.Log);
		Play.Place(Play.Player, 1600, 0);
		play.Do("frames 2", "click ButtonMenu", "frames 40");
		Assert.Equal("SelectLevelScene", Application.loadedLevelName);
		Assert.Equal(GameState.SelectLevel, Play.Game.GameState);
	}

	[Fact]
	public void NextAfterTheLastLevelGoesBackToTheMap()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map(() =>
		{
			// Passing levels 1 to 4 with 30 points each opens level 5 on the map.
			for (int n = 1; n <= 4; n++)
			{
				PlayerPrefs.SetInt("Level_Passed_" + n, 1);
				PlayerPrefs.SetInt("Level_BestScore_" + n, 30);
			}
		}).Do("click Level5", "frames 20", "click ButtonPlayLevel", "frames 40");
		Assert.Equal("Level_5", Application.loadedLevelName);
		Play.Place(Play.Player, 1600, 0);
		// Next from level 5 leads back to the map without any exception.
		play.Do("frames 2", "click ButtonNext", "frames 40");
		Assert.Equal("SelectLevelScene", Application.loadedLevelName);
		Assert.Equal(GameState.SelectLevel, Play.Game.GameState);
		Assert.DoesNotContain("[exception]", play.Log);
	}

	[Fact]
	public void PassingLevelThreeCompletesTheRewardsMission()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Map(() =>
		{
			PlayerPrefs.SetInt("Level_Passed_1", 1);
			PlayerPrefs.SetInt("Level_BestScore_1", 30);
			PlayerPrefs.SetInt("Level_Passed_2", 1);
			PlayerPrefs.SetInt("Level_BestScore_2", 20);
		}).Do("click Level3", "frames 20", "click ButtonPlayLevel", "frames 40");
		Assert.Equal("Level_3", Application.loadedLevelName);
		Play.Place(Play.Player, 50, 0);
		play.Do("frames 2");
		Run.PlactonRecolected = 10;
		Play.Place(Play.Player, 1600, 0);
		play.Do("frames 2");
		Assert.Equal(1, PlayerPrefs.GetInt("Level_Passed_3", 0));
		// Passing level 3 sets the rewards button state to Badge.
		Assert.Equal(GiftizBinding.GiftizButtonState.Badge, GiftizBinding.giftizButtonState);
	}
}
