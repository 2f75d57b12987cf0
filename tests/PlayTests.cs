// Playing a level: landing, crashing, the tutorial, pause, hardcore mode and the rate dialog.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Plays list position 2 of chapter 1, wins it, checks that the best time survives a restart
	/// and appears in the level list, then wins again and taps on to the next level.
	/// </summary>
	[Fact]
	public void Landing_WinsWithABestTimeThatIsSaved_AndATapLoadsTheNextLevel()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			// Records 30 seconds for 01-01 before the level opens, so the game starts with the
			// first level already finished.
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.Global.timerMode = TimerMode.Always;
			// OpenLevel returns the text of what is shown, so the assertion reads the toast with
			// the level's title.
			Assert.Contains ("ToastText: Chapter \"1\" level 2 - \"Free fall\"", g.OpenLevel (1, 2));
			Assert.Contains ("ToastText: Successful landing!", g.WaitForWin ());
			// List position 2 of pack 1 holds level id 16, so its records are stored under the key
			// 01-16 and not 01-02.
			float best = g.Global.bestTimesLevels ["01-16"];
			Assert.True (best > 0);
			// A win adds no fail count, so the key is absent rather than zero.
			Assert.False (g.Global.failedCountLevels.ContainsKey ("01-16"));

			// Restart reloads the saved state, so matching to two decimals shows the time was
			// written out and not just kept in memory.
			g.Restart ();
			float saved = g.Global.bestTimesLevels ["01-16"];
			Assert.Equal (best, saved, 2);
			string levels = g.Run ("frames 2", "click PlayButton", "click LevelPackListItem");
			// Worked example: saved = 12.345 gives (int)12 = 12 and (int)(1234.5 % 100) = 34, so
			// the label reads "00:12:34": seconds and hundredths, with minutes fixed at 00 because
			// the time is under a minute.
			Assert.Contains (string.Format ("LevelBestTime#2: Best time: 00:{0:00}:{1:00}", (int)saved, (int)(saved * 100 % 100)), levels);
			g.Run ("click LevelListItem 2");
			g.WaitForWin ();
			// A tap after the win loads list position 3.
			Assert.Contains ("level 3 - \"Bucket\"", g.Run ("touch 960 540"));
			// Position 3 holds id 2, because id 16 sits second in pack 1; currentLevelId stores
			// the id, not the list position.
			Assert.Equal (2, g.Controller.currentLevelId);
		}
	}

	/// <summary>
	/// Crashes the rocket by speed, checks the fail count and the restart tap, then crashes it a
	/// second time by a free fall and checks that the count reached 2 and was saved.
	/// </summary>
	[Fact]
	public void TooHighSpeed_CrashesAndCountsAFail_AndATapRestartsTheLevel()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.OpenLevel (1, 2);
			// Holds both engine keys down together for a long stretch; the test expects this run
			// to end in a crash for too much speed.
			string shown = g.Run ("hold A+D 150");
			Assert.Contains ("ToastText: Speed too high! The rocket crashed", shown);
			Assert.Contains ("MessageText: Touch the screen to restart", shown);
			// The first fail creates the 01-16 entry with the value 1.
			Assert.Equal (1, g.Global.failedCountLevels ["01-16"]);

			g.Run ("touch 960 540");
			RocketScript rocket = g.Controller.rocket;
			Assert.False (rocket.isRocketExploded);
			// Precision 0 compares the heights rounded to whole units, so the reset rocket only
			// has to be back near the start point.
			Assert.Equal (g.Controller.RocketPosition.transform.position.y, rocket.RocketBody.transform.position.y, 0);
			Assert.NotNull (PlayerSteps.Shown ("CountdownTimer"));
			// The crash message is gone once the restart countdown shows.
			Assert.Null (PlayerSteps.Shown ("MessageText"));

			// A free fall onto the pad from where the rocket hangs over it is a hard landing.
			g.WaitUntil (() => PlayerSteps.Shown ("CountdownTimer") == null);
			g.FlyToPad (overPad: true);
			Assert.Contains ("MessageText: Touch the screen to restart", g.Run ("frames 100"));
			Assert.True (g.Controller.rocket.isRocketExploded);
			// The count of 2 is read after a restart, so the second fail was also saved.
			g.Restart ();
			Assert.Equal (2, g.Global.failedCountLevels ["01-16"]);
		}
	}

	/// <summary>Puts the rocket at rest over x, its lower leg 0.3 above y, leaning right by tilt degrees.</summary>
	static void Place(Game g, float x, float y, float tilt)
	{
		// The rotation is set first, so the leg heights read on the next line are those of the
		// tilted rocket.
		Transform body = g.Controller.rocket.RocketBody.transform;
		// A positive z angle turns counter-clockwise, so the negative of tilt leans the rocket to
		// the right.
		body.rotation = Quaternion.Euler (0, 0, -tilt);
		// lowest is the lower leg's y minus 0.5, which the summary treats as the point that
		// touches down.
		float lowest = Mathf.Min (g.Controller.rocket.leftLegCollider.transform.position.y, g.Controller.rocket.rightLegCollider.transform.position.y) - 0.5f;
		// Shifts the body by y + 0.3 - lowest; for example, legs at 4.5 give lowest = 4.0, and a
		// pad at 1 moves the body by -2.7, so that point ends at 1.3.
		body.position = new Vector3 (x, body.position.y + y + 0.3f - lowest, 0);
	}

	/// <summary>
	/// Drops the rocket onto the pad three times: with an 8° lean it must settle upright and win,
	/// with a 58° lean it must fail, and sliding sideways into the platform it must break apart.
	/// </summary>
	[Fact]
	public void Touchdown_ALittleTiltedSettlesAndWins_SteeplyTiltedTipsOver_TheHullIntoAPlatformSideCrashes()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.OpenLevel (1, 2);
			Vector3 pad = g.Controller.LandingSite.transform.position;
			Place (g, pad.x, pad.y, 8f);
			g.WaitFor ("MessageText: Touch the screen to go to the next level", 200);
			// eulerAngles.z wraps into 0–360, so a slight lean to the left shows as just under
			// 360; both ends count as upright.
			float z = g.Controller.rocket.RocketBody.transform.eulerAngles.z;
			Assert.True (z < 1f || z > 359f, "tilt " + z);

			g.Run ("touch 960 540");
			g.WaitUntil (() => PlayerSteps.Shown ("CountdownTimer") == null);
			// Each new placement waits for the countdown to finish, so the drop happens while the
			// rocket is live.
			Place (g, pad.x, pad.y, 58f);
			g.WaitFor ("MessageText: Touch the screen to restart", 50);
			Assert.False (g.Controller.isLevelWon);

			g.Run ("touch 960 540");
			g.WaitUntil (() => PlayerSteps.Shown ("CountdownTimer") == null);
			RocketScript rocket = g.Controller.rocket;
			// Puts the rocket 6 units left of the pad and 2 below it, then gives it a 6 units/s
			// push to the right, into the side of the platform.
			Place (g, pad.x - 6, pad.y - 2, 0);
			rocket.engineBlockRigidBody.velocity = new Vector2 (6, 0);
			g.WaitFor ("MessageText: Touch the screen to restart", 50);
			// The freed legs and engine block fall; the rocket switches itself off 12 units below the clouds.
			Assert.True (rocket.leftLegCollider.GetComponent<Rigidbody2D> ().bodyType == RigidbodyType2D.Dynamic);
			// Waits up to 500 frames for the rocket to deactivate itself.
			g.WaitUntil (() => !rocket.gameObject.activeSelf, 500);
			Assert.True (rocket.engineBlockTransform.position.y < g.Controller.cloudsBottomInitialPos.y - 12);
		}
	}

	/// <summary>
	/// Starts with no records, so the first level item opens the tutorial; each prompt must appear
	/// only after the input the previous one asked for.
	/// </summary>
	[Fact]
	public void Tutorial_LeadsStepByStep_ShowsThePadAndEndsInAWin()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			// The tutorial starts without a countdown.
			Assert.Contains ("MessageText: Touch the left side of the screen to turn on the left engine", g.Run ("frames 2", "click PlayButton", "click LevelPackListItem", "click LevelListItem", "frames 5"));
			Assert.Null (PlayerSteps.Shown ("CountdownTimer"));
			// Taps are at y 540; x 400 lies left of the 960 centre used for plain taps and x 1500
			// lies right of it, and the last number is how long the touch lasts.
			Assert.Contains ("MessageText: Touch the right side of the screen to turn on the right engine", g.Run ("touch 400 540 3"));
			Assert.Contains ("MessageText: Touch both sides of the screen to turn on both engines", g.Run ("touch 1500 540 3"));
			// Two coordinate pairs in one touch command press both sides at once.
			Assert.Contains ("MessageText: Land the rocket here", g.Run ("touch 400 540 1500 540 3"));
			g.Run ("frames 100");
			Camera cam = Camera.main;
			// While showing the pad, the camera zooms to the close-up size and centres 3 units
			// above the landing site.
			Assert.Equal (g.Controller.cameraCloseUpSize, cam.orthographicSize, 1);
			Assert.Equal (g.Controller.LandingSite.transform.position.y + 3, cam.transform.position.y, 1);
			Assert.Contains ("MessageText: Land the rocket on the landing pad", g.Run ("hold A 2"));
			g.Run ("frames 60");
			// After the hint the camera returns to its standard size and follows the rocket,
			// offset by camerPaddingForRocket.y.
			Assert.Equal (g.Controller.cameraStandartSize, cam.orthographicSize, 1);
			Assert.Equal (g.Controller.rocket.engineBlockTransform.position.y + g.Controller.camerPaddingForRocket.y, cam.transform.position.y, 1);
			Assert.Contains ("ToastText: Successful landing!", g.WaitForWin ());
			// The tutorial's record is stored under 01-01.
			Assert.True (g.Global.bestTimesLevels ["01-01"] > 0);
		}
	}

	/// <summary>
	/// Pauses a level in flight with Escape and checks the pause panel's buttons, the frozen
	/// physics, a restart during a countdown, leaving for the menu, and Escape quitting from the
	/// main menu.
	/// </summary>
	[Fact]
	public void Escape_PausesTheLevel_ResumeRestartAndMenuDoWhatTheySay()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.OpenLevel (1, 2);
			// A finger on each side of the screen fires both engines.
			Transform body = g.Controller.rocket.RocketBody.transform;
			g.Run ("touch 400 540 1500 540 20");
			// The rocket must have risen more than 0.5 above its start point, which proves both
			// engines fired.
			Assert.True (body.position.y > g.Controller.RocketPosition.transform.position.y + 0.5f);
			string pause = g.Run ("press Escape");
			// Pausing sets the blur effect to its default size.
			Assert.Equal (g.Controller.BlurSizeDefault, g.Controller.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized> ().blurSize);
			Assert.Contains ("ResumeButtonLabel: Resume", pause);
			Assert.Contains ("RestartButtonLabel: Restart", pause);
			Assert.Contains ("MenuButtonLabel: Menu", pause);
			float y = body.position.y;
			g.Run ("frames 50");
			// Exact equality: while paused, the body does not move at all.
			Assert.Equal (y, body.position.y);

			g.Run ("click ResumeButton", "frames 50");
			Assert.Null (PlayerSteps.Shown ("PausePanel"));
			Assert.NotEqual (y, body.position.y);
			// A second Escape closes the pause panel again.
			g.Run ("press Escape", "press Escape");
			Assert.Null (PlayerSteps.Shown ("PausePanel"));

			g.Run ("press Escape", "click RestartButton");
			Assert.Null (PlayerSteps.Shown ("PausePanel"));
			// A restart from the pause puts the rocket back at its start point.
			Assert.Equal (g.Controller.RocketPosition.transform.position.y, g.Controller.rocket.RocketBody.transform.position.y, 0);
			// Paused during the countdown and restarted: the old countdown ends there.
			g.Run ("frames 10", "press Escape", "click RestartButton");
			// Exactly one countdown exists after the restart.
			Assert.Equal (1, PlayerSteps.Count ("CountdownTimer"));
			g.WaitUntil (() => PlayerSteps.Shown ("CountdownTimer") == null);
			Assert.True (g.Controller.rocket.gameObject.activeSelf);

			g.Run ("press Escape", "click RestartButton", "frames 10", "press Escape");
			// The menu button leads to the "Tap to continue" screen.
			Assert.Contains ("MessageText: Tap to continue", g.Run ("click MenuButton"));
			Assert.Equal (0, PlayerSteps.Count ("CountdownTimer"));
			Assert.Equal (ScreenType.MainMenuScreen, g.Controller.currentScreen);
			// The pause must not leave the time scale changed after the player leaves through the
			// menu.
			Assert.Equal (1f, Time.timeScale);

			// Restart from the pause on the tutorial level: the countdown and both engines, no tutorial.
			g.Run ("click PlayButton", "click LevelPackListItem", "click LevelListItem", "press Escape", "click RestartButton");
			// A restart skips the tutorial prompts, and both engines respond at once.
			Assert.Null (PlayerSteps.Shown ("MessageText"));
			Assert.NotNull (PlayerSteps.Shown ("CountdownTimer"));
			g.WaitUntil (() => PlayerSteps.Shown ("CountdownTimer") == null);
			g.Run ("hold A+D 2");
			Assert.True (g.Controller.rocket.isLeftEngineFiring && g.Controller.rocket.isRightEngineFiring);
			Assert.Null (PlayerSteps.Shown ("MessageText"));
			g.Run ("press Escape", "click MenuButton", "press Escape");
			// Escape on the main menu asks the engine to quit.
			Assert.True (Engine.QuitRequested);
		}
	}

	/// <summary>
	/// Unlocks hardcore mode with records, toggles it, checks that its description shows only on
	/// the first switch, and checks that its records and flag are kept apart from normal play and
	/// survive a restart.
	/// </summary>
	[Fact]
	public void HardcoreMode_UnlocksAfterTheLastLevel_DescribesItselfOnce_AndKeepsItsOwnRecords()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Run ("frames 2", "click PlayButton");
			// With no records the hardcore button is hidden.
			Assert.Null (PlayerSteps.Shown ("HardcoreButton"));
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.Controller.setBestLevelTime (2, 15, 30f);
			// The menu is rebuilt by going back and in again; only then does the button show,
			// starting OFF.
			Assert.Contains ("HardcoreButtonLabel: Hardcore mode OFF", g.Run ("click BackButton", "click PlayButton"));
			string on = g.Run ("click HardcoreButton", "frames 2");
			Assert.Contains ("HardcoreButtonLabel: Hardcore mode ON", on);
			Assert.Contains ("HardcoreTitleText: Hardcore mode", on);
			// Hardcore counts only hardcore records, so none are complete yet; turning it off
			// shows 1/16 from the 01-01 record.
			Assert.Contains ("LevelPackCompleted: Levels completed: 0/16", on);
			Assert.True (g.Global.hardcore);
			g.Run ("click OkButton", "frames 2");
			Assert.Null (PlayerSteps.Shown ("HardcoreModeDescriptionPanel"));
			string off = g.Run ("click HardcoreButton");
			Assert.Contains ("HardcoreButtonLabel: Hardcore mode OFF", off);
			Assert.Contains ("LevelPackCompleted: Levels completed: 1/16", off);
			g.Run ("click HardcoreButton", "frames 2");
			// Switching on a second time does not show the description again.
			Assert.Null (PlayerSteps.Shown ("HardcoreModeDescriptionPanel"));

			g.Run ("click LevelPackListItem", "click LevelListItem");
			// In hardcore the first level skips the tutorial and starts with a countdown.
			Assert.Null (PlayerSteps.Shown ("TutorialTouchPanel"));
			Assert.NotNull (PlayerSteps.Shown ("CountdownTimer"));
			g.WaitForWin ();
			Assert.True (g.Global.bestTimesLevelsHardcore ["01-01"] > 0);
			// The hardcore win leaves the seeded normal record of 30 untouched.
			Assert.Equal (30f, g.Global.bestTimesLevels ["01-01"]);
			g.Restart ();
			Assert.True (g.Global.hardcore);
			Assert.True (g.Global.bestTimesLevelsHardcore.ContainsKey ("01-01"));
		}
	}

	/// <summary>
	/// Wins the level after 01-06, expects the rate dialog, and checks that the store link is
	/// requested and the dialog flag is saved.
	/// </summary>
	[Fact]
	public void WinningLevelSevenOfChapterOne_AsksToRate_AndRateOpensTheStore()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 6, 30f);
			// Marks 01-07 as unlocked; list position 8 is opened, which under the order above (id
			// 16 second, id 2 third) holds id 7.
			g.Global.unLId.Add ("01-07");
			g.OpenLevel (1, 8);
			Assert.Contains ("RateTitleText: Please rate this game", g.WaitForWin ());
			Assert.True (g.Global.showedRateDialog);
			// The store request is read from standard output, so Console is redirected for the
			// click alone.
			var console = new StringWriter ();
			TextWriter stdout = Console.Out;
			Console.SetOut (console);
			try {
				g.Run ("click RateGameButton");
			} finally {
				// Restoring in finally keeps Console redirected nowhere else even if the click
				// throws.
				Console.SetOut (stdout);
			}
			Assert.Contains ("OpenURL: market://details?id=", console.ToString ());
			Assert.Null (PlayerSteps.Shown ("RateGamePanel"));
			g.Restart ();
			// The flag survives a restart, so the dialog is not asked for again.
			Assert.True (g.Global.showedRateDialog);
		}
	}
}
