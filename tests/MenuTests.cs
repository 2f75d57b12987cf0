// The menus: the start, settings, language, the chapter and level lists, failed settings.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a fresh game, clicks or sets UI elements by name through Run and reads back the
/// labelled text of what is shown; Restart checks that a choice survives through the saved settings
/// files s.ser and sb.ser.
/// </summary>
public class MenuTests
{
	[Fact]
	public void FirstStart_ShowsMainMenuInSystemLanguage_AndWritesDefaultSettings()
	{
		// LANG beginning with de makes the stub's systemLanguage German, which the first start
		// adopts.
		using (Game g = PlayerSteps.NewGame (lang: "de_DE.UTF-8")) {
			Assert.Contains ("MessageText: Tippe, um fortzufahren", g.Run ("frames 5"));
			Assert.NotNull (PlayerSteps.Shown ("PlayButton"));
			Assert.True (File.Exists (Path.Combine (g.DataPath, "s.ser")));
			Assert.True (File.Exists (Path.Combine (g.DataPath, "sb.ser")));
			Global s = g.Global;
			Assert.Equal (Language.DE, s.language);
			Assert.True (s.showCompass);
			Assert.Equal (TimerMode.OnReplays, s.timerMode);
			Assert.Equal (2, QualitySettings.antiAliasing);
			Assert.Equal (ButtonPosition.BottomLeft, s.pausePosition);
			Assert.Empty (s.bestTimesLevels);
			g.Restart ();
			Assert.Equal (Language.DE, g.Global.language);
		}
	}

	[Fact]
	public void Settings_ChangedInThePanel_AreKeptAcrossARestart()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			// Flips every toggle once and picks dropdown entries by index, so each saved value
			// differs from the defaults checked in the first test.
			g.Run ("frames 2", "click SettingsButton", "frames 2", "click ShowFPSButton", "click ShowCompassButton", "click ControlsButton",
				"click PausePositionButton", "dropdown TimerDropdown 1", "dropdown AntialiasingDropdown 3", "dropdown OrientationDropdown 2",
				"slider MusicVolumeSlider 0.5", "slider SoundsVolumeSlider 0.25", "click BackButton");
			g.Restart ();
			g.Run ("frames 2", "click SettingsButton", "frames 2");
			string screen = g.Screen ();
			foreach (string shown in new[] { "ShowFPSButtonLabel: ON", "ShowCompassButtonLabel: OFF", "ControlsButtonLabel: INVERTED",
				"PausePositionButtonLabel: Bottom Right", "TimerDropdown: [1] Always", "AntialiasingDropdown: [3] 8x",
				"OrientationDropdown: [2] Portrait Upside Down", "MusicVolumeSlider: 0.50", "SoundsVolumeSlider: 0.25" }) {
				Assert.Contains (shown, screen);
			}
			// Dropdown index 3 shows 8x and sets antiAliasing to 8, up from the default of 2.
			Assert.Equal (8, QualitySettings.antiAliasing);
			Assert.True (g.Controller.FPSCounter.activeSelf);
			Assert.Equal (ScreenOrientation.PortraitUpsideDown, UnityEngine.Screen.orientation);
		}
	}

	[Fact]
	public void LanguageButton_RelabelsTheGame_AndIsKept()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			g.Run ("frames 2", "click SettingsButton", "frames 2");
			// The labels change as soon as the button is clicked, without leaving the panel.
			Assert.Contains ("SettingsText: Настройки", g.Run ("click LanguageRuButton"));
			Assert.Contains ("MessageText: Нажмите, чтобы продолжить", g.Run ("click BackButton"));
			Assert.Contains ("LevelPackName: Глава \"1\"", g.Run ("click PlayButton"));
			Assert.Contains ("LevelName: 1 - \"Обучение\"", g.Run ("click LevelPackListItem"));
			g.Restart ();
			Assert.Contains ("MessageText: Нажмите, чтобы продолжить", g.Run ("frames 2"));
		}
	}

	[Fact]
	public void ChapterAndLevelLists_ShowProgress_AndOpenOnlyWhatIsEarned()
	{
		using (Game g = PlayerSteps.NewGame ()) {
			string packs = g.Run ("frames 2", "click PlayButton");
			Assert.Contains ("LevelPackCompleted: Levels completed: 0/16", packs);
			Assert.Contains ("LevelPackCompleted#2: Levels completed: 0/15", packs);
			Assert.Contains ("ToastText: Complete the first chapter first", g.Run ("click LevelPackListItem 2"));
			string levels = g.Run ("click LevelPackListItem 1");
			Assert.Contains ("LevelName: 1 - \"Tutorial\"\n", levels);
			Assert.Contains ("LevelName#16: 16 - \"Compactor\" [disabled]", levels);
			// Split gives one more piece than there are markers; 15 markers mean only level 1 of
			// 16 is open.
			Assert.Equal (15, levels.Split ("[disabled]").Length - 1);
			Assert.Contains ("ToastText: Complete the previous levels first", g.Run ("click LevelListItem 3"));

			// A best time for level 1 opens level 2 only; level 3 stays disabled.
			g.Controller.setBestLevelTime (1, 1, 12.5f);
			Assert.Contains ("LevelPackCompleted: Levels completed: 1/16", g.Run ("click BackButton"));
			levels = g.Run ("click LevelPackListItem 1");
			Assert.Contains ("LevelName#2: 2 - \"Free fall\"\n", levels);
			Assert.Contains ("LevelName#3: 3 - \"Bucket\" [disabled]", levels);
		}
	}

	[Fact]
	public void BrokenSettings_ShowTheFailedPanel_TryAgainKeepsIt_CreateNewReachesTheMenu()
	{
		// Both settings files hold unreadable text before the game first starts.
		using (Game g = PlayerSteps.NewGame (prepare: dir => {
			File.WriteAllText (Path.Combine (dir, "s.ser"), "broken");
			File.WriteAllText (Path.Combine (dir, "sb.ser"), "broken");
		})) {
			Assert.Contains ("FailedLoadSettingsText: Failed to load the settings.", g.Run ("frames 2"));
			Assert.Null (PlayerSteps.Shown ("PlayButton"));
			// The files are still broken, so trying again must leave the failure panel up.
			g.Run ("click TryAgainButton");
			Assert.NotNull (PlayerSteps.Shown ("FailedLoadSettingsPanel"));
			Assert.Contains ("MessageText: Tap to continue", g.Run ("click CreateNewSettingsButton", "frames 2"));
			Assert.Null (PlayerSteps.Shown ("FailedLoadSettingsPanel"));
			Assert.NotNull (PlayerSteps.Shown ("PlayButton"));
			// After new settings are created, a restart loads them without the failure panel.
			g.Restart ();
			g.Run ("frames 2");
			Assert.Null (PlayerSteps.Shown ("FailedLoadSettingsPanel"));
			Assert.True (g.Controller.globalLoaded);
		}
	}
}
