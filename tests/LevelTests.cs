/*
 * Each test loads level 1 through the Play helper, drives it with text commands such as "frames
 * 50", "finger drag" or "click", and then checks the text log, HUD labels, game state and
 * positions. A test returns at once when Fresh.Elsewhere(this) is true, so none of its assertions
 * run in that case. Together the tests cover level start-up, the light drain, joystick and tap
 * steering, camera bounds, the pause menu, screenshots and effects that outlive scene loads.
 */
using System.IO;
using Structs;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void ALevelStartsAtTheStartWithTheThemeTheHudAndADrainingLight()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		// The three log entries must be adjacent and in this order: scene load, then the banner
		// ad, then the looping theme.
		Assert.Contains("[scene] Level_1\n[ad] banner at TopRight\n[sound] MainTheme (loop)", play.Log);
		Assert.Equal(GameState.Play, Play.Game.GameState);
		Assert.Equal(new Vector3(-400, 0, 0), Play.Player.transform.position);
		Assert.Equal("0/1", Play.Get<UILabel>("LabelStars").text);
		Play.Game.GameplayDirector.PlactonRecolected = 20;
		float light = Play.Game.LightPercentTotal;
		play.Do("frames 50");
		Assert.Equal("20", Play.Get<UILabel>("LabelPlacton").text);
		// Fifty frames take 0.06 off the total light, compared to three decimal places.
		Assert.Equal(light - 0.06f, Play.Game.LightPercentTotal, 3);
		Play.Game.LightPercentCurrent = Play.Game.LightPercentTotal = 50;
		play.Do("frames 1");
		// At 50 percent light the lantern reads intensity 3.5 and range 150; the extra frame lets
		// the new percentages reach the light.
		Assert.Equal(3.5f, Play.Player.Lintern1.intensity, 2);
		Assert.Equal(150f, Play.Player.Lintern1.range, 1);
		Assert.DoesNotContain("[exception]", play.Log);
	}

	[Fact]
	public void TheJoystickSteersTheFishWithForceFromTheDragsLength()
	{
		if (Fresh.Elsewhere(this)) return;
		// A 25-pixel drag gives force 0.5 and the 50-pixel drag below gives 1, so the force grows
		// with the drag's length.
		Play play = Play.Level().Do("finger down 200 200", "finger drag 225 200");
		JoystickCircle joystick = Play.Get<JoystickCircle>("InputCollider");
		Assert.Equal(0.5f, joystick.outputForce, 2);
		play.Do("finger drag 250 200", "frames 25");
		Assert.Equal(1f, joystick.outputForce, 2);
		Assert.Equal(PlayerState.Swiming, Play.Player.State);
		Assert.Equal("Swim", Play.Player.spriteAnimator.CurrentClip);
		// The fish started at x -400; after 25 frames it must have moved right, but by no more
		// than about 100 units.
		Assert.InRange(Play.Player.transform.position.x, -395f, -300f);
		Assert.False(Play.Player.sprite.FlipY);
		// Dragging to x 100, left of the finger-down point at 200, turns the fish left and flips
		// its sprite.
		play.Do("finger drag 100 200", "frames 5");
		Assert.Equal(PlayerOrientation.Left, Play.Player.orientation);
		Assert.True(Play.Player.sprite.FlipY);
		play.Do("finger up 100 200", "frames 1");
		Assert.Equal(PlayerState.Idle, Play.Player.State);
		Assert.Equal(Vector2.zero, joystick.outputXY);
	}

	[Fact]
	public void WithTapControlTheFishSwimsToTheHeldFingerAndATapActs()
	{
		if (Fresh.Elsewhere(this)) return;
		// The ControlClick flag is saved before the level loads, which selects click-there
		// movement instead of the joystick.
		Play play = Play.Level(() => PlayerPrefsX.SetBool("ControlClick", true));
		Assert.Equal(PlayerTypeMovement.ClickThere, Play.Player.typeMovement);
		Vector3 fish = Camera.main.WorldToScreenPoint(Play.Player.transform.position);
		// The finger goes 200 pixels right of the fish's screen position, so the fish should swim
		// right toward it.
		play.Do("finger down " + (fish.x + 200) + " " + fish.y, "frames 25");
		Assert.Equal(PlayerState.Swiming, Play.Player.State);
		Assert.True(Play.Player.transform.position.x > -395f);
		Assert.False(Play.Get<JoystickCircle>("InputCollider").isActive);
		play.Do("finger up 0 0", "frames 1");
		Assert.Equal(PlayerState.Idle, Play.Player.State);
		// Placing the fish at 150,-60 puts it on the conch, so the tap two frames later hides it
		// there.
		Play.Place(Play.Player, 150, -60);
		play.Do("frames 2", "tap 0 0");
		Assert.Equal(PlayerState.ConchProtected, Play.Player.State);
	}

	[Fact]
	public void TheCameraFollowsThePlayerWithinItsBoundsAndTheBackgroundScrollsAgainstIt()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Transform camera = Camera.main.transform;
		Assert.Equal(0f, camera.position.x);
		Play.Place(Play.Player, 600, 50);
		play.Do("frames 200");
		// After 200 frames the camera has caught up with a player at 600,50, compared in whole
		// units.
		Assert.Equal(600f, camera.position.x, 0);
		Assert.Equal(50f, camera.position.y, 0);
		Assert.True(Play.Get<Renderer>("Background").material.mainTextureOffset.x > 0);
		Play.Place(Play.Player, 3000, -900);
		play.Do("frames 200");
		// A player far outside the bounds at 3000,-900 leaves the camera clamped at 1300,-100; z
		// is taken from the camera itself, so only x and y are checked.
		Assert.Equal(new Vector3(1300, -100, camera.position.z), camera.position);
		camera.GetComponent<CameraFollow>().FixedCamera = true;
		play.Do("frames 1");
		// With FixedCamera set, a single frame puts the camera back at 0,0 wherever the player is.
		Assert.Equal(new Vector3(0, 0, camera.position.z), camera.position);
	}

	[Fact]
	public void PauseOnlyFromPlayWithMusicAndSoundSwitchesSaved()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level().Do("key Escape", "frames 1");
		Assert.Equal(GameState.Pause, Play.Game.GameState);
		Assert.True(Play.Game.GameplayDirector.GameplayHUDDirector.PausePanel.activeSelf);
		play.Do("click ButtonMusic");
		Assert.Contains("[sound] MainTheme stopped", play.Log);
		Assert.Equal("MusicOff", Play.Get<UISprite>("ButtonMusic").spriteName);
		Assert.False(PlayerPrefsX.GetBool("MusicIsOn"));
		play.Do("click ButtonMusic", "click ButtonSound");
		// Two matches mean the theme started once with the level and again when the music came
		// back on.
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(play.Log, @"MainTheme \(loop\)").Count);
		Assert.Equal("SoundOff", Play.Get<UISprite>("ButtonSound").spriteName);
		// The default of true matters here: false can only come from a stored false value.
		Assert.False(PlayerPrefsX.GetBool("SoundIsOn", true));
		play.Do("click ButtonContinue", "frames 1");
		Assert.Equal(GameState.Play, Play.Game.GameState);
		Assert.False(Play.Game.GameplayDirector.GameplayHUDDirector.PausePanel.activeSelf);
		play.Do("click ButtonPause");
		Assert.Equal(GameState.Pause, Play.Game.GameState);
		// Forcing game over and opening its panel by hand checks that neither Escape nor the pause
		// button opens the pause panel outside play.
		Play.Game.GameState = GameState.GameOver;
		Play.Game.GameplayDirector.GameplayHUDDirector.ActivatePanel("GameOver", false);
		play.Do("key Escape", "frames 1", "click ButtonPause");
		Assert.False(Play.Game.GameplayDirector.GameplayHUDDirector.PausePanel.activeSelf);
	}

	[Fact]
	public void TheKKeyWritesATimestampedScreenshot()
	{
		if (Fresh.Elsewhere(this)) return;
		Play.Level().Do("key k", "frames 1");
		string[] shots = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Screenshots"));
		Assert.Single(shots);
		// The file name carries the capture time as year-month-day_hour-minute-second.
		Assert.Matches(@"screen\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", shots[0]);
	}

	[Fact]
	public void ASpriteSpinsParticlesGetTheirSortingAndTheBanksSurviveSceneLoads()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Transform decoration = GameObject.Find("Decoration").transform;
		float angle = decoration.localEulerAngles.z;
		Play.Place(Play.Player, -50, 0);
		play.Do("frames 50");
		// Over 50 frames the decoration turns by 3 radians, converted to degrees and wrapped into
		// 0 to 360 so it can be compared with localEulerAngles.
		Assert.Equal(Mathf.Repeat(angle + 3 * Mathf.Rad2Deg, 360), decoration.localEulerAngles.z, 1);
		// Placing the player at -50,0 collects the star, which spawns this particle clone.
		Renderer stars = GameObject.Find("PickupStars(Clone)").GetComponent<Renderer>();
		Assert.Equal("Particles", stars.sortingLayerName);
		Assert.Equal(10, stars.sortingOrder);
		// Both banks must still exist after the scene loads that led into the level.
		Assert.True(ParticlesBank.Instance != null && SoundsBank.Instance != null);
	}
}
