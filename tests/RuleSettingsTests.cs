// Rules of the settings file (Global.Save / Global.Load) and of the language strings (L.str, L.init).
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks how settings are saved and loaded through Global.Save and Global.Load, and how language
/// strings are looked up through L.str and L.init. Each test works inside its own Game, which is
/// disposed when the using block ends.
/// </summary>
public class RuleSettingsTests
{
	/// <summary>
	/// The main settings file, named s.ser, sits under the game's data path.
	/// </summary>
	static string MainFile(Game g) { return Path.Combine (g.DataPath, "s.ser"); }
	/// <summary>
	/// A second copy is kept beside the main file, and Load falls back to it when the main file
	/// cannot be read.
	/// </summary>
	static string BackupFile(Game g) { return Path.Combine (g.DataPath, "sb.ser"); }

	/// <summary>
	/// Writes hand-made XML in the same scrambled form that Save produces, so Load reads it as if
	/// the game had saved it.
	/// </summary>
	static void WriteScrambled(string path, string xml)
	{
		// With a shift of 45, A (65) becomes n (110), and 211 wraps around the 32..255 ring back
		// to 32.
		File.WriteAllBytes (path, Encoding.UTF8.GetBytes (Global.EncDec (xml, 45)));
	}

	/// <summary>
	/// Every field set below is read back after Load, so a field that Save or Load drops fails this
	/// test.
	/// </summary>
	[Fact]
	public void SaveWritesScrambledMainAndBackupThatLoadReadsBack()
	{
		using (var g = new Game ()) {
			Global s = g.Global;
			s.language = Language.DE;
			s.musicVol = 0.75f;
			s.canUnL = 3;
			s.LUnB = true;
			s.hardcore = true;
			s.timerMode = TimerMode.Always;
			s.rocketSkin = RocketSkin.CosmicSkin;
			s.activeBckg = GameController.Background.Mars;
			s.bestTimesLevels ["01-02"] = 12.5f;
			s.bestTimesLevelsHardcore ["02-07"] = 33.25f;
			s.failedCountLevels ["01-03"] = 4;
			s.failedCountLevelsHardcore ["02-01"] = 9;
			s.unLId.Add ("02-05");
			Assert.True (Global.Save (s, true));

			// Reads the bytes as UTF-8, because the scrambled characters can be above 127.
			string raw = Encoding.UTF8.GetString (File.ReadAllBytes (MainFile (g)));
			// The scrambled bytes contain no readable tag.
			Assert.DoesNotContain ("<Global>", raw);
			// Passing false turns the characters back by 45, which gives the plain XML starting
			// with version 2.
			Assert.StartsWith ("<Global><version>2</version>", Global.EncDec (raw, 45, false));
			// The backup must be byte for byte the same as the main file.
			Assert.Equal (raw, Encoding.UTF8.GetString (File.ReadAllBytes (BackupFile (g))));
			// Only chars 32..255 turn, within that ring; control chars pass through.
			Assert.Equal ("n\n ", Global.EncDec ("A\n" + (char)211, 45));

			Global l = Global.Load (true);
			Assert.Equal (Language.DE, l.language);
			Assert.Equal (0.75f, l.musicVol);
			Assert.Equal (3, l.canUnL);
			Assert.True (l.LUnB && l.hardcore);
			Assert.Equal (TimerMode.Always, l.timerMode);
			Assert.Equal (RocketSkin.CosmicSkin, l.rocketSkin);
			Assert.Equal (GameController.Background.Mars, l.activeBckg);
			Assert.Equal (12.5f, l.bestTimesLevels ["01-02"]);
			Assert.Equal (33.25f, l.bestTimesLevelsHardcore ["02-07"]);
			Assert.Equal (4, l.failedCountLevels ["01-03"]);
			Assert.Equal (9, l.failedCountLevelsHardcore ["02-01"]);
			Assert.Contains ("02-05", l.unLId);
		}
	}

	/// <summary>
	/// Load treats a broken file differently from a missing one. With no files it gives a Global of
	/// defaults, and with both files unreadable it gives null.
	/// </summary>
	[Fact]
	public void BrokenMainFileFallsBackToBackupAndBothBrokenGiveNull()
	{
		using (var g = new Game ()) {
			g.Global.canUnL = 7;
			Global.Save (g.Global, true);
			// Only the main file is damaged here, so the 7 must come from the backup.
			File.WriteAllText (MainFile (g), "garbage");
			Assert.Equal (7, Global.Load (true).canUnL);

			File.WriteAllText (BackupFile (g), "garbage");
			Assert.Null (Global.Load (true));

			File.Delete (MainFile (g));
			File.Delete (BackupFile (g));
			Global fresh = Global.Load (true);
			Assert.NotNull (fresh);
			Assert.Equal (0, fresh.canUnL);
		}
	}

	/// <summary>
	/// The code accepts version 2, and version 1 in a later test, but refuses version 3, which is
	/// newer.
	/// </summary>
	[Fact]
	public void FileOfNewerVersionIsRefusedWithToast()
	{
		using (var g = new Game ()) {
			Global.Save (g.Global, true);
			// Decodes the saved file, raises only the version number and scrambles it again, so
			// the version is the only thing that differs.
			string xml = Global.EncDec (File.ReadAllText (MainFile (g)), 45, false).Replace ("<version>2</version>", "<version>3</version>");
			WriteScrambled (MainFile (g), xml);
			// This overload takes a path relative to the data path, matching the name of the main
			// file.
			Assert.Null (Global.Load ("/s.ser"));
			// Refusing the file also shows a toast explaining the version problem.
			Assert.Equal (L.errorLoadingSettingsAppVersion, g.Controller.toast.text.text);
		}
	}

	/// <summary>
	/// Elements left out of the XML take their field defaults, but some elements must be present or
	/// Load returns null.
	/// </summary>
	[Fact]
	public void MissingOptionalElementsKeepDefaultsAndMissingRequiredOnesFail()
	{
		using (var g = new Game ()) {
			// Starts from version 1 with an unknown language code, which falls back to English,
			// and an empty failedCountLevels element.
			string required = "<version>1</version><language>XX</language><LUnB>True</LUnB><canUnL>2</canUnL><showFPS>True</showFPS>"
				+ "<showCompass>False</showCompass><soundVol>0.500</soundVol><musicVol>0.250</musicVol>"
				+ "<bestTimesLevels><p><k>01-01</k><v>9.000</v></p></bestTimesLevels><failedCountLevels /><unLId><el>02-02</el></unLId>";
			WriteScrambled (MainFile (g), "<Global>" + required + "</Global>");
			Global l = Global.Load ("/s.ser");
			Assert.NotNull (l);
			Assert.Equal (Language.EN, l.language);
			Assert.True (l.LUnB && l.showFPS && !l.showCompass);
			Assert.Equal (2, l.canUnL);
			Assert.Equal (0.25f, l.musicVol);
			Assert.Equal (9f, l.bestTimesLevels ["01-01"]);
			Assert.Contains ("02-02", l.unLId);
			Assert.Equal (ButtonPosition.BottomLeft, l.pausePosition);
			Assert.Equal (TimerMode.OnReplays, l.timerMode);
			Assert.Equal (Orientation.Auto, l.screenOrientation);
			Assert.Equal (RocketSkin.UsualSkin, l.rocketSkin);
			Assert.Equal (2, l.antialiasing);
			Assert.Equal (GameController.Background.Earth, l.activeBckg);
			Assert.False (l.hardcore || l.hardcoreDescriptionShowed || l.TSB || l.showedRateDialog || l.controlsInverse);
			Assert.Empty (l.bestTimesLevelsHardcore);

			// Removing only LUnB is enough to make Load fail, so LUnB is one of the required
			// elements.
			WriteScrambled (MainFile (g), "<Global>" + required.Replace ("<LUnB>True</LUnB>", string.Empty) + "</Global>");
			Assert.Null (Global.Load ("/s.ser"));
		}
	}

	/// <summary>
	/// When a string cannot be given, L.str returns a marker of the form STR_key_language_EMPTY or
	/// STR_key_language_NF instead.
	/// </summary>
	[Fact]
	public void StrGivesMarkersForEmptyMissingAndNotLoaded()
	{
		// Reaches the private static flag so the test can imitate strings that were never loaded.
		FieldInfo initialized = typeof(L).GetField ("initialized", BindingFlags.Static | BindingFlags.NonPublic);
		using (var g = new Game ()) {
			Assert.Equal (L.strings ["menu"], L.str ("menu"));
			Assert.NotEqual (string.Empty, L.menu);
			// Changes the shared string table, so the finally block below loads English again
			// afterwards.
			L.strings ["menu"] = string.Empty;
			Assert.Equal ("STR_menu_EN_EMPTY", L.str ("menu"));
			Assert.Equal ("STR_noSuchKey_EN_NF", L.str ("noSuchKey"));
			Assert.Equal ("NAME_OF_STRING_IS_EMPTY", L.str (string.Empty));

			Assert.True (L.init (Language.RU));
			Assert.Equal ("STR_noSuchKey_RU_NF", L.str ("noSuchKey"));
			// After init, fields such as L.menu hold the values from the newly loaded table.
			Assert.Equal (L.strings ["menu"], L.menu);
			// A language with no resource leaves the loaded one in place.
			Assert.False (L.init ((Language)99));
			Assert.Equal ("STR_noSuchKey_RU_NF", L.str ("noSuchKey"));

			// With the flag cleared, every key gives the not-loaded marker whatever the table
			// holds.
			initialized.SetValue (null, false);
			try {
				Assert.Equal ("LOCALIZATION_NOT_LOADED", L.str ("menu"));
			} finally {
				// Sets the flag again and reloads English, so later tests find the strings as they
				// expect.
				initialized.SetValue (null, true);
				L.init (Language.EN);
			}
		}
	}
}
