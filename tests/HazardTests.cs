/*
 * Tests the level's hazards: the ugly fish, turret shots, spear, moving and proximity bombs, mine,
 * balloon fish and oyster. Each test runs in a fresh copy, enters level 1 through Play.Level, then
 * moves the player or a hazard to fixed level coordinates and steps frames. Frame counts are
 * chosen to fall just before or just after a hazard's timer. Results are read from sprite clip
 * names, the UglyFishFollowing counter, the game state and the sound lines in the log.
 */
using System.Text.RegularExpressions;
using Structs;
using UnityEngine;
using Xunit;

public class HazardTests
{
	/// <summary>
	/// The fish is looked up by name on each use. A clone made in one test is named
	/// UglyFish(Clone), so this lookup reaches the scene's own fish.
	/// </summary>
	static UglyFish Ugly { get { return Play.Get<UglyFish>("UglyFish"); } }

	static string Clip(string name) { return Play.Get<tk2dSpriteAnimator>(name).CurrentClip; }

	/// <summary>
	/// The number of ugly fish chasing the player right now. Every chase that ends must bring it
	/// back down to 0.
	/// </summary>
	static int Following { get { return Play.Game.GameplayDirector.UglyFishFollowing; } }

	[Fact]
	public void TheUglyFishChasesOnSightWithTensionMusicAndTurnsBackAfterAHit()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		// This spot is in the fish's sight, so two frames start the chase.
		Play.Place(Play.Player, 1330, -160);
		play.Do("frames 2");
		Assert.Equal("UglyFishSwim", Clip("UglyFish"));
		Assert.Equal(1, Play.Game.GameplayDirector.UglyFishFollowing);
		Assert.Contains("[sound] HighTension (loop)", play.Log);
		play.Do("frames 100");
		// After 100 frames the fish has left its start near x 1450 and swum toward the player.
		Assert.True(Ugly.transform.position.x < 1449);
		// 15 units to the fish's left, at its height, is close enough to touch.
		Play.Place(Play.Player, Ugly.transform.position.x - 15, Ugly.transform.position.y);
		play.Do("frames 2");
		Assert.Contains("[sound] ZasAttack", play.Log);
		// The hit ends the game and ends the chase at once. The music stops and the fish turns
		// idle only after the 100 frames it takes to swim back.
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
		Assert.Equal(0, Play.Game.GameplayDirector.UglyFishFollowing);
		play.Do("frames 100");
		Assert.Contains("[sound] HighTension stopped", play.Log);
		Assert.Equal("UglyFishIdle", Clip("UglyFish"));
	}

	[Fact]
	public void TheUglyFishTurnsBackWhenThePlayerHidesAndDiesToOtherHazards()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 1330, -160);
		play.Do("frames 2");
		// x 150, y -60 is where the player can hide with ButtonAction, which ends the chase.
		Play.Place(Play.Player, 150, -60);
		play.Do("frames 2", "click ButtonAction", "frames 2");
		Assert.Equal(0, Play.Game.GameplayDirector.UglyFishFollowing);
		// The counter is checked again 10 frames later to catch a chase that restarts on its own.
		play.Do("frames 10");
		Assert.Equal(0, Play.Game.GameplayDirector.UglyFishFollowing);
		Assert.Equal("UglyFishIdle", Clip("UglyFish"));
		// The fish is moved to the spear's spot (x 650, y 60), where ASpearHurtsThePlayer hurts
		// the player, and it dies there.
		Play.Place(Ugly, 650, 60);
		play.Do("frames 2");
		Assert.Equal("UglyFishDead", Clip("UglyFish"));
		Assert.False(Ugly.GetComponent<CapsuleCollider>().enabled);
		Assert.Contains("[sound] Ouch2", play.Log);
		Assert.Equal(0, Following);
	}

	[Fact]
	public void ASecondExternalEventStartsNoSecondChaseAndTheFishKeepsItsPlane()
	{
		if (Fresh.Elsewhere(this)) return;
		// The pause menu is opened and closed, with its sound button pressed in between, so the
		// chase below runs after a resume.
		Play play = Play.Level().Do("key Escape", "frames 1", "click ButtonSound", "click ButtonContinue");
		// The fish starts at z 5. The assert below checks that the chase keeps it on that plane.
		Ugly.transform.position = new Vector3(1450, -160, 5);
		// Two ExternalEvent messages to the same fish must count as one chase.
		play.Do("send UglyFish ExternalEvent", "send UglyFish ExternalEvent", "frames 50");
		Assert.Equal(1, Following);
		Assert.InRange(Ugly.transform.position.z, 4f, 6f);
		Play.Place(Ugly, 650, 60);
		play.Do("frames 2");
		Assert.Equal(0, Following);
		Assert.False(Ugly.GetComponent<CapsuleCollider>().enabled);
		Assert.DoesNotContain("[exception]", play.Log);
	}

	[Fact]
	public void TheTensionTrackStopsWhenTheFishThatDidNotStartItIsTheLastToStop()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		// The clone is named UglyFish(Clone) and starts a second chase through its own
		// ExternalEvent.
		Object.Instantiate(Ugly.gameObject, new Vector3(1450, -100, 0), Quaternion.identity);
		play.Do("frames 1", "send UglyFish ExternalEvent", "send UglyFish(Clone) ExternalEvent");
		Assert.Equal(2, Following);
		// The first fish, which started the tension track, dies on the spear. The clone stops last
		// when the player hides, and the track must still stop.
		Play.Place(Ugly, 650, 60);
		Play.Place(Play.Player, 150, -60);
		play.Do("frames 2", "click ButtonAction", "frames 50");
		Assert.Equal(0, Following);
		Assert.Contains("[sound] HighTension stopped", play.Log);
		// Only the tension track stops; the main theme is left playing.
		Assert.DoesNotContain("[sound] MainTheme stopped", play.Log);
	}

	[Fact]
	public void AReturningUglyFishThatTouchesThePlayerAgainTurnsBackOnlyOnce()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 50, 0);
		play.Do("frames 2");
		Play.Place(Play.Player, 1330, -160);
		play.Do("frames 100");
		Play.Place(Play.Player, Ugly.transform.position.x - 15, Ugly.transform.position.y);
		play.Do("frames 2");
		Assert.Equal(0, Following);
		// The player leaves for one frame, then touches the returning fish again. That touch must
		// neither end the game nor lower the counter a second time.
		Play.Place(Play.Player, 1330, 100);
		play.Do("frames 1");
		Play.Place(Play.Player, Ugly.transform.position.x - 15, Ugly.transform.position.y);
		play.Do("frames 2");
		Assert.Equal(0, Following);
		Assert.Equal(GameState.Play, Play.Game.GameState);
	}

	[Fact]
	public void TheUglyFishOpensABlackDoorInItsWay()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Door door = Play.Get<Door>("DoorBlack");
		// This spot opens the black door without starting a chase. An open door has its wall's
		// collider turned off.
		Play.Place(Play.Player, 1450, 60);
		play.Do("frames 2");
		Assert.True(door.IsOpen);
		Assert.False(door.Wall.collider.enabled);
		Assert.Equal(0, Play.Game.GameplayDirector.UglyFishFollowing);
	}

	[Fact]
	public void TheTurretWakesOnSightChargesAGrowingShotAndItsShotHurtsThePlayer()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 1250, 30);
		play.Do("frames 2");
		// The charging shot is spawned as a child of the turret and grows there before it is
		// fired.
		Transform shot = GameObject.Find("EnemyShoot(Clone)").transform;
		Assert.Equal(Play.Get<EnemyShoot>("Turret").transform, shot.parent);
		play.Do("frames 150");
		// After 150 more frames the shot's scale lies between 2.5 and 5.
		Assert.InRange(shot.localScale.x, 2.5f, 5f);
		// 260 more frames let the shot be fired and reach the player.
		play.Do("frames 260");
		Assert.Contains("[sound] PlasmaShoot", play.Log);
		Assert.Contains("[sound] PlasmaHit", play.Log);
		Assert.NotNull(GameObject.Find("EnemyShootExplosion(Clone)"));
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
	}

	[Fact]
	public void AShotKillsTheEnemyItHits()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 1250, 30);
		play.Do("frames 2");
		EnemyShootParticle shot = GameObject.Find("EnemyShoot(Clone)").GetComponent<EnemyShootParticle>();
		// Steps one frame at a time until the shot is fired, so the distance below is measured
		// from its launch.
		while (!shot.isShoot)
			play.Do("frames 1");
		Vector3 from = shot.transform.position;
		play.Do("frames 10");
		// The expected distance is Speed × 100 × 0.2: 0.2 seconds of flight at Speed × 100 units a
		// second. That implies 10 frames of 0.02 s. The last argument allows a difference in the
		// first decimal place.
		Assert.Equal(shot.Speed * 100 * 0.2f, Vector3.Distance(from, shot.transform.position), 1);
		// The fish is placed 30 units ahead of the shot along its direction, in its path.
		Play.Place(Ugly, shot.transform.position.x + shot.Direction.x * 30, shot.transform.position.y + shot.Direction.y * 30);
		play.Do("frames 30");
		Assert.Equal("UglyFishDead", Clip("UglyFish"));
		Assert.Equal(GameState.Play, Play.Game.GameState);
	}

	[Fact]
	public void ASpearHurtsThePlayer()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 650, 60);
		play.Do("frames 2");
		Assert.Contains("[sound] Ouch", play.Log);
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
	}

	[Fact]
	public void TheMovingBombFollowsItsPathAndExplodesOnContact()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level().Do("frames 50");
		Transform bomb = GameObject.Find("MovementBomb").transform;
		// The stub iTween moves in a straight line at even speed. The bomb starts at y 100 and
		// drops 200 units in 4 seconds, so after 1 second it should be near y 50.
		float y = 100 - 200 * Time.timeSinceLevelLoad / 4;
		Assert.Equal(750f, bomb.position.x, 1);
		Assert.InRange(bomb.position.y, y - 3, y + 3);
		// 15 units below the bomb counts as contact.
		Play.Place(Play.Player, bomb.position.x, bomb.position.y - 15);
		play.Do("frames 1");
		Assert.Contains("[sound] Explossion", play.Log);
		Assert.NotNull(GameObject.Find("BombExplosion(Clone)"));
		Assert.Null(GameObject.Find("MovementBomb"));
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
	}

	[Fact]
	public void AProximityBombTicksThenExplodesHurtingAPlayerInSightAndRange()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		tk2dSprite bomb = Play.Get<tk2dSprite>("ProximityBomb");
		Play.Place(Play.Player, 900, 30);
		// After 10 frames with the player in sight and in range, the bomb ticks and its tint is no
		// longer white.
		play.Do("frames 10");
		Assert.Contains("[sound] TicBomb (loop)", play.Log);
		Assert.NotEqual(Color.white, bomb.color);
		play.Do("frames 145");
		// The log lines must come in this order: ticking stops, then the explosion, then the
		// player's cry.
		Assert.Contains("[sound] TicBomb stopped\n[sound] Explossion\n[sound] Ouch", play.Log);
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
	}

	[Fact]
	public void AMineExplodesAfterItsCountdownHurtingAPlayerStillInRange()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 900, -45);
		// 90 frames fall before the mine's countdown ends; the next 15 pass it.
		play.Do("frames 90");
		Assert.Equal(GameState.Play, Play.Game.GameState);
		play.Do("frames 15");
		Assert.Null(GameObject.Find("ProximityMine"));
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
	}

	[Fact]
	public void ABombOrMineGoingOffAfterThePlayerLeftHurtsNoOne()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		// The player sets off the bomb, the mine and the bomb again, then leaves to x 800, y 250
		// before either goes off.
		Play.Place(Play.Player, 900, 30);
		play.Do("frames 2");
		Play.Place(Play.Player, 900, -45);
		play.Do("frames 2");
		Play.Place(Play.Player, 900, 30);
		play.Do("frames 2");
		Play.Place(Play.Player, 800, 250);
		play.Do("frames 200");
		// Two tick loops in all match one for the bomb and one for the mine. Entering the bomb's
		// range a second time does not start a second loop.
		Assert.Equal(2, Regex.Matches(play.Log, @"\[sound\] TicBomb \(loop\)").Count);
		Assert.Equal(2, Regex.Matches(play.Log, @"\[sound\] TicBomb stopped").Count);
		Assert.Null(GameObject.Find("ProximityBomb"));
		Assert.Null(GameObject.Find("ProximityMine"));
		Assert.Contains("[sound] Explossion", play.Log);
		Assert.Equal(GameState.Play, Play.Game.GameState);
	}

	[Fact]
	public void TheBalloonFishFollowsItsPathAndHurtsOnlyWhenInflated()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Transform globe = GameObject.Find("PezGlobo").transform;
		// The balloon fish starts at y 100 and drops 400 units in 6 seconds, in a straight line at
		// even speed as the stub iTween moves it.
		float y = 100 - 400 * Time.timeSinceLevelLoad / 6;
		Assert.InRange(globe.position.y, y - 3, y + 3);
		// Touching it now, before it inflates, does no harm.
		Play.Place(Play.Player, globe.position.x, globe.position.y);
		play.Do("frames 2");
		Assert.Equal(GameState.Play, Play.Game.GameState);
		Play.Place(Play.Player, 800, 250);
		// Away from it for 250 frames, it inflates.
		play.Do("frames 250");
		Assert.Equal("PezGloboHincha", Clip("PezGlobo"));
		Play.Place(Play.Player, globe.position.x, globe.position.y);
		play.Do("frames 2");
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
		// 250 frames later it deflates again.
		play.Do("frames 250");
		Assert.Equal("PezGloboDesinfla", Clip("PezGlobo"));
	}

	[Fact]
	public void TheOysterClosesAfterItsTimeAndHurtsAPlayerStillInIt()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 1150, -60);
		// The oyster has not closed after 95 frames; it has after 10 more.
		play.Do("frames 95");
		Assert.Equal(GameState.Play, Play.Game.GameState);
		play.Do("frames 10");
		Assert.Equal("OstraClose", Clip("Ostra"));
		Assert.Equal(GameState.GameOver, Play.Game.GameState);
	}

	[Fact]
	public void TheOysterClosingAfterThePlayerLeftHurtsNoOne()
	{
		if (Fresh.Elsewhere(this)) return;
		Play play = Play.Level();
		Play.Place(Play.Player, 1150, -60);
		play.Do("frames 2");
		// Two frames inside set the oyster off. The player then moves up out of it before it
		// closes.
		Play.Place(Play.Player, 1150, 60);
		play.Do("frames 110");
		Assert.Equal("OstraClose", Clip("Ostra"));
		Assert.Equal(GameState.Play, Play.Game.GameState);
	}
}
