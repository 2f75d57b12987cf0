/*
 * Holds the player's persisted settings and per-level records, and stores them as an XML document
 * whose characters are shifted by a fixed amount. Save builds the XML, shifts it with EncDec and
 * writes it to the main and then the backup file. Load reads the main file first and falls back to
 * the backup, reversing the shift and copying elements onto a freshly constructed default
 * instance. Elements guarded by a null check may be absent and then keep the constructor's
 * defaults, while unguarded ones must be present or the whole load fails. The constructor reads
 * GameController.instance, so that singleton must exist before a Global is created or loaded.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.UI;

[Serializable]
public class Global
{
	/// <summary>
	/// Best time per string key, written with three decimals, so anything finer than a thousandth
	/// is lost on a save and load round trip.
	/// </summary>
	public Dictionary<string, float> bestTimesLevels;
	public Dictionary<string, int> failedCountLevels;
	public Language language;
	public bool LUnB;
	public HashSet<string> unLId;
	public int canUnL;
	public bool showFPS;
	public bool showCompass;
	public float musicVol;
	public float soundVol;
	public GameController.Background activeBckg;
	public bool controlsInverse;
	public int antialiasing;
	public ButtonPosition pausePosition;
	public bool showedRateDialog;
	public TimerMode timerMode;
	public Orientation screenOrientation;
	public RocketSkin rocketSkin;
	public string debugVersion;
	public bool hardcore;
	public bool hardcoreDescriptionShowed;
	/// <summary>
	/// Hardcore counterparts of the two record dictionaries, kept in their own XML elements and
	/// optional when loading.
	/// </summary>
	public Dictionary<string, float> bestTimesLevelsHardcore;
	public Dictionary<string, int> failedCountLevelsHardcore;
	public bool TSB;

	/// <summary>
	/// Fills every collection and default: Russian or Ukrainian system language gives RU, German
	/// gives DE, anything else EN. showFPS and canUnL are not assigned here and stay false and 0.
	/// </summary>
	public Global(SystemLanguage systemLanguage)
	{
		bestTimesLevels = new Dictionary<string, float>();
		bestTimesLevelsHardcore = new Dictionary<string, float>();
		failedCountLevels = new Dictionary<string, int>();
		failedCountLevelsHardcore = new Dictionary<string, int>();
		LUnB = false;
		unLId = new HashSet<string>();

		if (systemLanguage == SystemLanguage.Russian || systemLanguage == SystemLanguage.Ukrainian)
		{
			language = Language.RU;
		}
		else if (systemLanguage == SystemLanguage.German) {
			language = Language.DE;
		}
		else
		{
			language = Language.EN;
		}

		showCompass = true;
		musicVol = 1;
		soundVol = 1;
		activeBckg = GameController.Background.Earth;
		controlsInverse = false;
		hardcore = false;
		hardcoreDescriptionShowed = false;
		TSB = false;
		antialiasing = 2;
		pausePosition = ButtonPosition.BottomLeft;
		timerMode = TimerMode.OnReplays;
		screenOrientation = Orientation.Auto;
		rocketSkin = RocketSkin.UsualSkin;
		showedRateDialog = false;
		debugVersion = GameController.instance.googleAnalytics.bundleVersion;
	}

	/// <summary>
	/// Amount EncDec adds to each character code in 32..255; changing it makes previously written
	/// files unreadable.
	/// </summary>
	private static int shift = 45;
	private static string globalFileName = "/s.ser";
	private static string globalBackupFileName = "/sb.ser";
	/// <summary>
	/// Written into every file; Load rejects files whose stored version is greater than this.
	/// </summary>
	private static int version = 2;

	/// <summary>
	/// Writes the main file and then the backup, and returns true if either write succeeded; a null
	/// global returns false without writing anything.
	/// </summary>
	public static bool Save(Global global, bool saveAlsoToBackup=true)
	{
		if (global != null)
		{
			bool res = Save(global, globalFileName);
			bool ans = Save(global, globalBackupFileName);
			return res || ans;
		}
		return false;
	}

	/// <summary>
	/// Serializes every field into one XML document, shifts it and writes it to the resolved path.
	/// Any exception is logged, shown as a toast and turned into false.
	/// </summary>
	public static bool Save(Global global, string filename)
	{
		try
		{
			XDocument doc = new XDocument();
			XElement root = new XElement("Global");
			doc.Add(root);

			root.Add(new XElement("version", version.ToString()));
			root.Add(new XElement("canUnL", global.canUnL.ToString()));
			root.Add(new XElement("antialiasing", global.antialiasing.ToString()));
			// The language is stored by name, so Load matches it by name and falls back to EN if
			// the name is unknown.
			root.Add(new XElement("language", global.language.ToString()));
			// These enums are stored as their integer values, so reordering their members changes
			// what existing files mean.
			root.Add(new XElement("pausePosition", (int) global.pausePosition));
			root.Add(new XElement("timerMode", (int) global.timerMode));
			root.Add(new XElement("screenOrientation", (int) global.screenOrientation));
			root.Add(new XElement("rocketSkin", (int) global.rocketSkin));
			root.Add(new XElement("LUnB", global.LUnB.ToString()));
			root.Add(new XElement("showFPS", global.showFPS.ToString()));
			root.Add(new XElement("showCompass", global.showCompass.ToString()));
			root.Add(new XElement("controlsInverse", global.controlsInverse.ToString()));
			root.Add(new XElement("hardcore", global.hardcore.ToString()));
			root.Add(new XElement("hardcoreDescriptionShowed", global.hardcoreDescriptionShowed.ToString()));
			root.Add(new XElement("TSB", global.TSB.ToString()));
			root.Add(new XElement("showedRateDialog", global.showedRateDialog.ToString()));
			root.Add(new XElement("debugVersion", global.debugVersion));
			// F3 with the invariant culture always writes a '.' decimal point whatever the device
			// locale, e.g. 0.75 becomes "0.750".
			root.Add(new XElement("soundVol", global.soundVol.ToString("F3", CultureInfo.InvariantCulture)));
			root.Add(new XElement("musicVol", global.musicVol.ToString("F3", CultureInfo.InvariantCulture)));

			// Each entry becomes <p><k>key</k><v>value</v></p>; Load reads the same shape back.
			XElement el = new XElement("bestTimesLevels");
			root.Add(el);
			foreach (KeyValuePair<string, float> pair in global.bestTimesLevels)
			{
				XElement p = new XElement("p");
				p.Add(new XElement("k", pair.Key));
				p.Add(new XElement("v", pair.Value.ToString("F3", CultureInfo.InvariantCulture)));
				el.Add(p);
			}

			XElement elh = new XElement("bestTimesLevelsHardcore");
			root.Add(elh);
			foreach (KeyValuePair<string, float> pair in global.bestTimesLevelsHardcore)
			{
				XElement p = new XElement("p");
				p.Add(new XElement("k", pair.Key));
				p.Add(new XElement("v", pair.Value.ToString("F3", CultureInfo.InvariantCulture)));
				elh.Add(p);
			}

			XElement el_f = new XElement("failedCountLevels");
			root.Add(el_f);
			foreach (KeyValuePair<string, int> pair in global.failedCountLevels)
			{
				XElement p = new XElement("p");
				p.Add(new XElement("k", pair.Key));
				p.Add(new XElement("v", pair.Value.ToString(CultureInfo.InvariantCulture)));
				el_f.Add(p);
			}

			XElement elh_f = new XElement("failedCountLevelsHardcore");
			root.Add(elh_f);
			foreach (KeyValuePair<string, int> pair in global.failedCountLevelsHardcore)
			{
				XElement p = new XElement("p");
				p.Add(new XElement("k", pair.Key));
				p.Add(new XElement("v", pair.Value.ToString(CultureInfo.InvariantCulture)));
				elh_f.Add(p);
			}

			XElement root_unLId = new XElement("unLId");
			root.Add(root_unLId);
			foreach (string el_unLId in global.unLId)
			{
				root_unLId.Add(new XElement("el", el_unLId));
			}

			root.Add(new XElement("activeBckg", global.activeBckg.ToString()));

			string path = XMLParser.getPath(filename);
			// Written without indentation, so only the markup and values pass through EncDec.
			string xmlString = doc.ToString(SaveOptions.DisableFormatting);
			xmlString = EncDec(xmlString, shift);
            // Shifted characters above 127 take two bytes in UTF-8; ReadAllText decodes UTF-8 by
            // default, which keeps the round trip symmetric.
            File.WriteAllBytes(path, Encoding.UTF8.GetBytes(xmlString));
			return true;
		}
		catch (Exception e)
		{
			Debug.Log("Exception in Save settings: " + e.ToString());
			Toast.Show("Exception in Save settings: "+ e.ToString());
			return false;
		}
	}

	/// <summary>
	/// A new default Global is returned only when neither file exists. Otherwise the main file is
	/// tried, then the backup, and null is returned if both fail. A missing main file with an
	/// existing backup makes the first Load throw internally and return null, so the backup is
	/// used.
	/// </summary>
	public static Global Load(bool saveAlsoToBackup=true)
	{
		if (!File.Exists(XMLParser.getPath(globalFileName)) && !File.Exists(XMLParser.getPath(globalBackupFileName))){
			Debug.Log("Failed to load settings, file doesn't exist. Created new global.");
			return new Global(GameController.instance.systemLanguage);
		}
		Global global = Load(globalFileName);
		if (global != null)
		{
			return global;
		}
		else
		{
			return Load(globalBackupFileName);
		}
	}

	/// <summary>
	/// Starts from a default instance so optional elements keep their defaults. Returns null on a
	/// too-new version or on any exception: unreadable file, wrong shift, malformed number,
	/// duplicate dictionary key or a missing required element, whose .Value dereferences null.
	/// </summary>
	public static Global Load(string filename)
	{
		Global global = new Global(GameController.instance.systemLanguage);
		string path = XMLParser.getPath(filename);
		try
		{
			string inputString = File.ReadAllText(path);
			// Passing false negates the shift, undoing the encoding done in Save.
			inputString = EncDec(inputString, shift, false);
            XDocument doc = XDocument.Parse(inputString);
			// Files of an equal or lower version are accepted; only a greater number is refused,
			// with a localized toast.
			if (int.Parse(doc.Element("Global").Element("version").Value) > version)
			{
                Debug.Log("Error while loading settings - it was created in newer version of the game. You should update game to the latest version STRING_NOT_LOCALIZED");
				Toast.Show(L.errorLoadingSettingsAppVersion);
				return null;
			}

			if (Enum.IsDefined(typeof(Language), doc.Element("Global").Element("language").Value))
			{
				global.language = (Language) Enum.Parse(typeof(Language), doc.Element("Global").Element("language").Value);
			}
			else
			{
				global.language = Language.EN;
			}

			if (doc.Element("Global").Element("pausePosition") != null)
			{
				// The integer is cast without checking that it names a defined member.
				global.pausePosition = (ButtonPosition) int.Parse(doc.Element("Global").Element("pausePosition").Value);
			}

			if (doc.Element("Global").Element("timerMode") != null)
			{
				global.timerMode = (TimerMode) int.Parse(doc.Element("Global").Element("timerMode").Value);
			}

			if (doc.Element("Global").Element("screenOrientation") != null)
			{
				global.screenOrientation = (Orientation) int.Parse(doc.Element("Global").Element("screenOrientation").Value);
			}

			if (doc.Element("Global").Element("rocketSkin") != null)
			{
				global.rocketSkin = (RocketSkin) int.Parse(doc.Element("Global").Element("rocketSkin").Value);
			}

			// LUnB, canUnL, showFPS, showCompass, both volumes, bestTimesLevels, failedCountLevels
			// and unLId have no null check, so a file lacking any of them fails to load entirely.
			global.LUnB = bool.Parse(doc.Element("Global").Element("LUnB").Value);
			global.canUnL = int.Parse(doc.Element("Global").Element("canUnL").Value);
			if (doc.Element("Global").Element("antialiasing") != null) {
				global.antialiasing = int.Parse(doc.Element("Global").Element("antialiasing").Value);
			}
			global.showFPS = bool.Parse(doc.Element("Global").Element("showFPS").Value);
			global.showCompass = bool.Parse(doc.Element("Global").Element("showCompass").Value);
			if (doc.Element("Global").Element("controlsInverse") != null)
			{
				global.controlsInverse = bool.Parse(doc.Element("Global").Element("controlsInverse").Value);
			}
			if (doc.Element("Global").Element("hardcore") != null)
			{
				global.hardcore = bool.Parse(doc.Element("Global").Element("hardcore").Value);
			}
			if (doc.Element("Global").Element("hardcoreDescriptionShowed") != null)
			{
				global.hardcoreDescriptionShowed = bool.Parse(doc.Element("Global").Element("hardcoreDescriptionShowed").Value);
			}
			if (doc.Element("Global").Element("TSB") != null)
			{
				global.TSB = bool.Parse(doc.Element("Global").Element("TSB").Value);
			}
			if (doc.Element("Global").Element("showedRateDialog") != null)
			{
				global.showedRateDialog = bool.Parse(doc.Element("Global").Element("showedRateDialog").Value);
			}

            if (doc.Element("Global").Element("debugVersion") != null)
            {
                global.debugVersion = doc.Element("Global").Element("debugVersion").Value;
            }

            global.soundVol = float.Parse(doc.Element("Global").Element("soundVol").Value, CultureInfo.InvariantCulture);
			global.musicVol = float.Parse(doc.Element("Global").Element("musicVol").Value, CultureInfo.InvariantCulture);

			// Descendants matches p elements at any depth. Dictionary.Add throws on a repeated
			// key, which fails the whole load.
			foreach (var level in doc.Element("Global").Element("bestTimesLevels").Descendants("p"))
			{
				global.bestTimesLevels.Add(level.Element("k").Value, float.Parse(level.Element("v").Value, CultureInfo.InvariantCulture));
			}

			if (doc.Element("Global").Element("bestTimesLevelsHardcore") != null)
			{
				foreach (var level in doc.Element("Global").Element("bestTimesLevelsHardcore").Descendants("p"))
				{
					global.bestTimesLevelsHardcore.Add(level.Element("k").Value, float.Parse(level.Element("v").Value, CultureInfo.InvariantCulture));
				}
			}

			foreach (var level in doc.Element("Global").Element("failedCountLevels").Descendants("p"))
			{
				global.failedCountLevels.Add(level.Element("k").Value, int.Parse(level.Element("v").Value, CultureInfo.InvariantCulture));
			}

			if (doc.Element("Global").Element("failedCountLevelsHardcore") != null)
			{
				foreach (var level in doc.Element("Global").Element("failedCountLevelsHardcore").Descendants("p"))
				{
					global.failedCountLevelsHardcore.Add(level.Element("k").Value, int.Parse(level.Element("v").Value, CultureInfo.InvariantCulture));
				}
			}

			foreach (var el_unLId in doc.Element("Global").Element("unLId").Descendants("el"))
			{
				// HashSet.Add ignores a repeated id instead of throwing.
				global.unLId.Add(el_unLId.Value);
			}

			// An absent element or an unknown background name both fall back to Earth.
			if (doc.Element("Global").Element("activeBckg") != null && Enum.IsDefined(typeof(GameController.Background), doc.Element("Global").Element("activeBckg").Value))
			{
				global.activeBckg = (GameController.Background) Enum.Parse(typeof(GameController.Background), doc.Element("Global").Element("activeBckg").Value);
			}
			else
			{
				global.activeBckg = GameController.Background.Earth;
			}

			return global;
		}
		catch (Exception e)
		{
			Debug.Log("Error in load settings. e = "+e.ToString());
			return null;
		}
	}

	/// <summary>
	/// Rotates each character code in 32..255 by shift within that 224-code range and copies all
	/// other characters unchanged. Example with shift 45 on code 250: 250+45-32 = 263, 263 % 224 =
	/// 39, +32 gives 71. Decoding 71 with -45: 71-45-32 = -6. C#'s % keeps the sign, so the +224
	/// and second % map it to 218, and +32 gives 250 again.
	/// </summary>
	public static string EncDec(string input, int shift, bool enc=true)
	{
		if (!enc)
			shift = shift*(-1);

		StringBuilder output = new StringBuilder();
		for (int i = 0; i < input.Length; ++i)
		{
			// Codes below 32, such as newlines, and above 255 are left as they are; because
			// results always stay within 32..255, decoding with the negated shift is an exact
			// inverse.
			if (input[i] > 31 && input[i] < 256)
				output.Append((char)((((((input[i] + shift) - 32) % 224) + 224) % 224) + 32));
			else
				output.Append(input[i]);
		}
		return output.ToString();
	}
}
