// Jobs of playing a level: landing, crashing, the tutorial, pause, hardcore mode and the rate dialog.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void Landing_WinsWithABestTimeThatIsSaved_AndATapLoadsTheNextLevel()
	{
		using (Game g = JobSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.Global.timerMode = TimerMode.Always;
			Assert.Contains ("ToastText: Chapter \"1\" level 2 - \"Free fall\"", g.OpenLevel (1, 2));
			Assert.Contains ("ToastText: Successful landing!", g.WaitForWin ());
			float best = g.Global.bestTimesLevels ["01-16"];
			Assert.True (best > 0);
			Assert.False (g.Global.failedCountLevels.ContainsKey ("01-16"));

			g.Restart ();
			float saved = g.Global.bestTimesLevels ["01-16"];
			Assert.Equal (best, saved, 2);
			string levels = g.Run ("frames 2", "click PlayButton", "click LevelPackListItem");
			Assert.Contains (string.Format ("LevelBestTime#2: Best time: 00:{0:00}:{1:00}", (int)saved, (int)(saved * 100 % 100)), levels);
			g.Run ("click LevelListItem 2");
			g.WaitForWin ();
			Assert.Contains ("level 3 - \"Bucket\"", g.Run ("touch 960 540"));
			Assert.Equal (2, g.Controller.currentLevelId);
		}
	}

	[Fact]
	public void TooHighSpeed_CrashesAndCountsAFail_AndATapRestartsTheLevel()
	{
		using (Game g = JobSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.OpenLevel (1, 2);
			string shown = g.Run ("hold A+D 150");
			Assert.Contains ("ToastText: Speed too high! The rocket crashed", shown);
			Assert.Contains ("MessageText: Touch the screen to restart", shown);
			Assert.Equal (1, g.Global.failedCountLevels ["01-16"]);

			g.Run ("touch 960 540");
			RocketScript rocket = g.Controller.rocket;
			Assert.False (rocket.isRocketExploded);
			Assert.Equal (g.Controller.RocketPosition.transform.position.y, rocket.RocketBody.transform.position.y, 0);
			Assert.NotNull (JobSteps.Shown ("CountdownTimer"));
			Assert.Null (JobSteps.Shown ("MessageText"));
			g.Restart ();
			Assert.Equal (1, g.Global.failedCountLevels ["01-16"]);
		}
	}

	[Fact]
	public void Tutorial_LeadsStepByStep_ShowsThePadAndEndsInAWin()
	{
		using (Game g = JobSteps.NewGame ()) {
			Assert.Contains ("MessageText: Touch the left side of the screen to turn on the left engine", g.Run ("frames 2", "click PlayButton", "click LevelPackListItem", "click LevelListItem", "frames 5"));
			Assert.Null (JobSteps.Shown ("CountdownTimer"));
			Assert.Contains ("MessageText: Touch the right side of the screen to turn on the right engine", g.Run ("hold A 3"));
			Assert.Contains ("MessageText: Touch both sides of the screen to turn on both engines", g.Run ("hold D 3"));
			Assert.Contains ("MessageText: Land the rocket here", g.Run ("hold A+D 3"));
			g.Run ("frames 100");
			Camera cam = Camera.main;
			Assert.Equal (g.Controller.cameraCloseUpSize, cam.orthographicSize, 1);
			Assert.Equal (g.Controller.LandingSite.transform.position.y + 3, cam.transform.position.y, 1);
			Assert.Contains ("MessageText: Land the rocket on the landing pad", g.Run ("hold A 2"));
			g.Run ("frames 60");
			Assert.Equal (g.Controller.cameraStandartSize, cam.orthographicSize, 1);
			Assert.Equal (g.Controller.rocket.RocketBody.transform.position.y + g.Controller.camerPaddingForRocket.y, cam.transform.position.y, 1);
			g.WaitForWin ();
			Assert.True (g.Global.bestTimesLevels ["01-01"] > 0);
		}
	}

	[Fact]
	public void Escape_PausesTheLevel_ResumeRestartAndMenuDoWhatTheySay()
	{
		using (Game g = JobSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.OpenLevel (1, 2);
			string pause = g.Run ("press Escape");
			Assert.Contains ("ResumeButtonLabel: Resume", pause);
			Assert.Contains ("RestartButtonLabel: Restart", pause);
			Assert.Contains ("MenuButtonLabel: Menu", pause);
			Transform body = g.Controller.rocket.RocketBody.transform;
			float y = body.position.y;
			g.Run ("frames 50");
			Assert.Equal (y, body.position.y);

			g.Run ("click ResumeButton", "frames 50");
			Assert.Null (JobSteps.Shown ("PausePanel"));
			Assert.True (body.position.y < y - 1);

			g.Run ("press Escape", "click RestartButton");
			Assert.Null (JobSteps.Shown ("PausePanel"));
			Assert.Equal (g.Controller.RocketPosition.transform.position.y, g.Controller.rocket.RocketBody.transform.position.y, 0);
			Assert.NotNull (JobSteps.Shown ("CountdownTimer"));

			g.WaitUntil (() => JobSteps.Shown ("CountdownTimer") == null);
			Assert.Contains ("MessageText: Tap to continue", g.Run ("press Escape", "click MenuButton"));
			Assert.Equal (ScreenType.MainMenuScreen, g.Controller.currentScreen);
			Assert.Equal (1f, Time.timeScale);
			g.Run ("press Escape");
			Assert.True (Engine.QuitRequested);
		}
	}

	[Fact]
	public void HardcoreMode_UnlocksAfterTheLastLevel_DescribesItselfOnce_AndKeepsItsOwnRecords()
	{
		using (Game g = JobSteps.NewGame ()) {
			g.Run ("frames 2", "click PlayButton");
			Assert.Null (JobSteps.Shown ("HardcoreButton"));
			g.Controller.setBestLevelTime (1, 1, 30f);
			g.Controller.setBestLevelTime (2, 15, 30f);
			Assert.Contains ("HardcoreButtonLabel: Hardcore mode OFF", g.Run ("click BackButton", "click PlayButton"));
			string on = g.Run ("click HardcoreButton", "frames 2");
			Assert.Contains ("HardcoreButtonLabel: Hardcore mode ON", on);
			Assert.Contains ("HardcoreTitleText: Hardcore mode", on);
			Assert.Contains ("LevelPackCompleted: Levels completed: 0/16", on);
			Assert.True (g.Global.hardcore);
			g.Run ("click OkButton", "frames 2");
			Assert.Null (JobSteps.Shown ("HardcoreModeDescriptionPanel"));
			string off = g.Run ("click HardcoreButton");
			Assert.Contains ("HardcoreButtonLabel: Hardcore mode OFF", off);
			Assert.Contains ("LevelPackCompleted: Levels completed: 1/16", off);
			g.Run ("click HardcoreButton", "frames 2");
			Assert.Null (JobSteps.Shown ("HardcoreModeDescriptionPanel"));

			g.Run ("click LevelPackListItem", "click LevelListItem");
			Assert.Null (JobSteps.Shown ("TutorialTouchPanel"));
			Assert.NotNull (JobSteps.Shown ("CountdownTimer"));
			g.WaitForWin ();
			Assert.True (g.Global.bestTimesLevelsHardcore ["01-01"] > 0);
			Assert.Equal (30f, g.Global.bestTimesLevels ["01-01"]);
			g.Restart ();
			Assert.True (g.Global.hardcore);
			Assert.True (g.Global.bestTimesLevelsHardcore.ContainsKey ("01-01"));
		}
	}

	[Fact]
	public void WinningLevelSevenOfChapterOne_AsksToRate_AndRateOpensTheStore()
	{
		using (Game g = JobSteps.NewGame ()) {
			g.Controller.setBestLevelTime (1, 6, 30f);
			g.Global.unLId.Add ("01-07");
			g.OpenLevel (1, 8);
			Assert.Contains ("RateTitleText: Please rate this game", g.WaitForWin ());
			Assert.True (g.Global.showedRateDialog);
			var console = new StringWriter ();
			TextWriter stdout = Console.Out;
			Console.SetOut (console);
			try {
				g.Run ("click RateGameButton");
			} finally {
				Console.SetOut (stdout);
			}
			Assert.Contains ("OpenURL: market://details?id=", console.ToString ());
			Assert.Null (JobSteps.Shown ("RateGamePanel"));
			g.Restart ();
			Assert.True (g.Global.showedRateDialog);
		}
	}
}
