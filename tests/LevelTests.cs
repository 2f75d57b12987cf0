// A level's parts and the world around it: triggers with their hints and platforms, the cannon, and the
// background's day-night cycle and Earth/Mars switch.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a game through PlayerSteps, drives it by frame counts with Run, moves objects
/// or records level times directly, and checks what is shown by object name; at 0.02 s per frame,
/// frame counts turn the components' time settings into exact step numbers.
/// </summary>
public class LevelTests
{
	[Fact]
	public void Trigger_FiresOnceWhenTheRocketTouchesIt_RemovesItsHint_AndStartsItsPlatform()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 4, 30f);
			g.OpenLevel (1, 6);
			Assert.Equal (2, PlayerSteps.Count ("Hint"));
			Assert.Contains ("HintText: Touch this with the rocket", g.Screen ());
			Transform platform = PlayerSteps.Shown ("MovingPlatform").transform;
			Vector3 waiting = platform.position;
			// Fifty frames with no trigger touched must leave the platform where it waits.
			g.Run ("frames 50");
			Assert.Equal (waiting, platform.position);

			Transform left = PlayerSteps.Shown ("TriggerGoodLeft").transform;
			// Teleports the rocket body onto the left trigger instead of flying it there.
			g.Controller.rocket.RocketBody.transform.position = left.position;
			g.Run ("frames 5");
			Assert.Null (PlayerSteps.Shown ("TriggerGoodLeft"));
			Assert.NotNull (PlayerSteps.Shown ("TriggerGoodRight"));
			Assert.Equal (1, PlayerSteps.Count ("TriggerExplosionGood"));
			Assert.Equal (1, PlayerSteps.Count ("Hint"));
			// The explosion count still being one after fifty more frames shows the trigger fired
			// only once.
			g.Run ("frames 50");
			Assert.Equal (1, PlayerSteps.Count ("TriggerExplosionGood"));
			Assert.NotEqual (waiting.x, platform.position.x);
		}
	}

	[Fact]
	public void Cannon_FiresABallAlongItsBarrelAfterItsDelay_ThenAtItsInterval()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Run ("frames 1");
			Cannon cannon = PlayerSteps.Shown ("Cannon").GetComponent<Cannon> ();
			// With a delay of 1 s this would run 48 frames, stopping just before the first shot;
			// the four frames after it cross the delay.
			g.Run ("frames " + (int)(cannon.delay / 0.02f - 2));
			Assert.Empty (Balls (cannon));
			g.Run ("frames 4");
			Rigidbody2D[] balls = Balls (cannon);
			Assert.Single (balls);
			Vector2 along = cannon.projectileSpawn.up * cannon.muzzleVelocity;
			Assert.True ((balls [0].velocity - along).magnitude < 1f, "velocity " + balls [0].velocity);
			Assert.True (cannon.GetComponent<AudioSource> ().isPlaying);
			// The first shot came within the last four frames, so stopping four frames short of
			// the interval keeps the second ball from firing yet.
			g.Run ("frames " + (int)(cannon.timeBetweenShots / 0.02f - 4));
			Assert.Single (Balls (cannon));
			g.Run ("frames 4");
			Assert.Equal (2, Balls (cannon).Length);
		}
	}

	static Rigidbody2D[] Balls(Cannon cannon)
	{
		// Only children named CannonBall count, so other bodies under the cannon don't.
		return cannon.GetComponentsInChildren<Rigidbody2D> ().Where (b => b.name.StartsWith ("CannonBall")).ToArray ();
	}

	[Fact]
	public void Background_TurnsFromDayToNight_AndChapterTwoSwitchesToMarsAtTheSameHour()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Run ("frames 2");
			Assert.NotNull (PlayerSteps.Shown ("MountainsEarthNear"));
			Assert.Null (PlayerSteps.Shown ("MountainsMarsNear"));
			Assert.NotNull (PlayerSteps.Shown ("SunTexture"));
			Assert.Null (PlayerSteps.Shown ("MoonTexture"));
			float day = RenderSettings.ambientLight.r;

			// 5500 frames are 110 s of game time at the default timeScale.
			g.Run ("frames 5500");
			Assert.Null (PlayerSteps.Shown ("SunTexture"));
			Assert.NotNull (PlayerSteps.Shown ("MoonTexture"));
			Assert.Equal (34, PlayerSteps.Shown ("MoonGlow").GetComponent<MeshFilter> ().sharedMesh.vertices.Length);
			Assert.True (RenderSettings.ambientLight.r < day - 0.4f, "ambient " + RenderSettings.ambientLight);

			g.Controller.setBestLevelTime (1, 15, 30f);
			g.Global.unLId.Add ("02-01");
			g.OpenLevel (2, 1);
			Assert.NotNull (PlayerSteps.Shown ("MountainsMarsNear"));
			Assert.Null (PlayerSteps.Shown ("MountainsEarthNear"));
			Assert.Equal (GameController.Background.Mars, g.Global.activeBckg);
			SunScript mars = g.Controller.sunScriptMars;
			// The Mars sun's clock is past 85 percent of its cycle, so it took over the night hour
			// rather than starting fresh.
			Assert.True (mars.curTime / mars.dayNightLength > 0.85f);
			g.Restart ();
			g.Run ("frames 2");
			Assert.NotNull (PlayerSteps.Shown ("MountainsMarsNear"));
		}
	}
}
