/*
 * Loads UI text for one of three languages from an XML resource and exposes it through static
 * string fields. init reads that language's document and collects every string element under the
 * resources root into a name-to-text dictionary. It then calls initStaticStrings, which copies
 * each entry into its like-named field through str. str can also be called directly, and it
 * returns marker text instead of throwing when a name is empty or missing, when an entry is empty,
 * or when nothing is loaded yet. PrintAllStringNames turns the loaded keys into C# text for the
 * field list and for initStaticStrings, so both blocks can be regenerated from the XML.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// All members are static, so the loaded language is shared by the whole process, and a later
/// successful init replaces it for every reader at once.
/// </summary>
public class L {
	/// <summary>
	/// Set only after a complete, successful load, and never set back to false, so a later failed
	/// init keeps the earlier language active; until then str answers every lookup with
	/// LOCALIZATION_NOT_LOADED.
	/// </summary>
	private static bool initialized = false;
	/// <summary>
	/// Enum name of the loaded language, such as RU; str puts it into its not-found and empty
	/// markers, which shows which language file lacks the entry.
	/// </summary>
	private static string lang_initialized;
	/// <summary>
	/// Maps a name attribute to its element text for the loaded language; it is null until the
	/// first successful init, and init swaps in a whole new dictionary rather than editing this
	/// one.
	/// </summary>
	public static Dictionary<string, string> strings;

	//тут поля

	public static string bestTime;
	/// <summary>
	/// Like every field in this block, this holds a copy that initStaticStrings made at the last
	/// successful init; it is null before that, and a value copied out of it earlier does not
	/// change after a language switch.
	/// </summary>
	public static string levelsCompleted;
	public static string levelStr;
	public static string levelPack;
	public static string createdBy;
	public static string easy;
	public static string normal;
	public static string hard;
	public static string failedLoadSettings;
	public static string tryAgain;
	public static string createNewSettingsStr;
	public static string settings;
	public static string language;
	public static string touchLeftScreenLeftThrust;
	public static string touchRightScreenRightThrust;
	public static string touchLeftScreenLeftThrustPC;
	public static string touchRightScreenRightThrustPC;
	public static string landRocketHere;
	public static string landRocketLandingPlatform;
	public static string touchScreenRestart;
	public static string succesfulLanding;
	public static string touchScreenNextLevel;
	public static string tooHighSpeed;
	public static string rocketWentTooFar;
	public static string on;
	public static string off;
	public static string compass;
	public static string tapToProceed;
	public static string chooseLevel;
	public static string sound;
	public static string music;
	public static string hintTriggerGoodStr;
	public static string hintTriggerBadStr;
	public static string chapter;
	public static string restorePurchases;
	public static string created;
	public static string withHelpOf;
	public static string moreOurGames;
	public static string menu;
	public static string resume;
	public static string restart;
	public static string watchVideo;
	public static string watchVideoDesc;
	public static string unlockCampaign;
	public static string unlockCampaignDesc;
	public static string successfulUnlock;
	public static string failedToLoad;
	public static string stillLoading;
	public static string completeFirstChapter;
	public static string couldntLoadLevel;
	public static string completeEarlierLevels;
	public static string errorLoadingSettingsAppVersion;
	public static string unlockCampaignBought;
	public static string unlockCampaignCancelled;
	public static string unlockCampaignRestored;
	public static string isCompletedFemaleFormRu;
	public static string controls;
	public static string usualControls;
	public static string inverse;
	public static string touch;
	public static string leftVinF;
	public static string rightVinF;
	public static string sideOfTheScreenToTurnOn;
	public static string leftVinM;
	public static string rightVinM;
	public static string thrust;
	public static string orLeftArrowKeyOrAKey;
	public static string orRightArrowKeyOrDKey;
	public static string antialiasing;
	public static string pause;
	public static string bottom;
	public static string top;
	public static string left;
	public static string right;
	public static string pleaseRateThisGame;
	public static string rate;
	public static string cancel;
	public static string onReplay;
	public static string always;
	public static string never;
	public static string brokenTimeRecord;
	public static string timer;
	public static string auto;
	public static string portrait;
	public static string portraitUpsideDown;
	public static string landscapeLeft;
	public static string landscapeRight;
	public static string orientation;
	public static string canIMonetizaVideos;
	public static string doesNotShowVideo;
	public static string nextLevel;
	public static string unlockNextLevelAfterDelay;
	public static string unlockLevel;
	public static string unlockLevelAfterDelay;
	public static string winRTPortraitUpsDownToast;
	public static string Tutorial;
	public static string Bucket;
	public static string Castle;
	public static string SpaceShip;
	public static string Binary;
	public static string DormantDanger;
	public static string GoodVsEvil;
	public static string Rockslide;
	public static string Catapult;
	public static string Frigate;
	public static string Ladder;
	public static string Cell;
	public static string Crossfire;
	public static string Vortex;
	public static string Compactor;
	public static string RaceWithTime;
	public static string TimeBomb;
	public static string Cave;
	public static string Shelf;
	public static string Factory;
	public static string MobiusLoop;
	public static string Jaws;
	public static string AncientTemple;
	public static string ItsATrap;
	public static string HiddenCellar;
	public static string CrazyCubes;
	public static string Elevator;
	public static string EyeOfANeedle;
	public static string TortureRoom;
	public static string HellCircle;
	public static string workshop;
	public static string rocketSkin;
	public static string usual;
	public static string cosmic;
	public static string telekinetic;
	public static string touchBothSidesTutorial;
	public static string hardcoreModeUnlocked;
	public static string hardcoreMode;
	public static string thrustMorePowerful;
	public static string legsWeaker;
	public static string separateTimeRecordsAndProgress;
	public static string toTurnTouchHardcoreButton;
	public static string telekineticSkinBought;
	public static string telekineticSkinCancelled;
	public static string telekineticSkinRestored;
	public static string buy;
	public static string requirementsForCosmicSkin;
	public static string freeFall;
	public static string cosmicSkinUnlockedHint;

	//конец полей

	public static void initStaticStrings() {
		
		//тут присваивания
		
		bestTime = str("bestTime");
		// Each field is filled from the entry with the same name, so a key missing from the
		// current XML puts a visible STR_name_lang_NF marker into that field instead of failing
		// the load; a field not assigned here stays null.
		levelsCompleted = str("levelsCompleted");
		levelStr = str("levelStr");
		levelPack = str("levelPack");
		createdBy = str("createdBy");
		easy = str("easy");
		normal = str("normal");
		hard = str("hard");
		failedLoadSettings = str("failedLoadSettings");
		tryAgain = str("tryAgain");
		createNewSettingsStr = str("createNewSettingsStr");
		settings = str("settings");
		language = str("language");
		touchLeftScreenLeftThrust = str("touchLeftScreenLeftThrust");
		touchRightScreenRightThrust = str("touchRightScreenRightThrust");
		touchLeftScreenLeftThrustPC = str("touchLeftScreenLeftThrustPC");
		touchRightScreenRightThrustPC = str("touchRightScreenRightThrustPC");
		landRocketHere = str("landRocketHere");
		landRocketLandingPlatform = str("landRocketLandingPlatform");
		touchScreenRestart = str("touchScreenRestart");
		succesfulLanding = str("succesfulLanding");
		touchScreenNextLevel = str("touchScreenNextLevel");
		tooHighSpeed = str("tooHighSpeed");
		rocketWentTooFar = str("rocketWentTooFar");
		on = str("on");
		off = str("off");
		compass = str("compass");
		tapToProceed = str("tapToProceed");
		chooseLevel = str("chooseLevel");
		sound = str("sound");
		music = str("music");
		hintTriggerGoodStr = str("hintTriggerGoodStr");
		hintTriggerBadStr = str("hintTriggerBadStr");
		chapter = str("chapter");
		restorePurchases = str("restorePurchases");
		created = str("created");
		withHelpOf = str("withHelpOf");
		moreOurGames = str("moreOurGames");
		menu = str("menu");
		resume = str("resume");
		restart = str("restart");
		watchVideo = str("watchVideo");
		watchVideoDesc = str("watchVideoDesc");
		unlockCampaign = str("unlockCampaign");
		unlockCampaignDesc = str("unlockCampaignDesc");
		successfulUnlock = str("successfulUnlock");
		failedToLoad = str("failedToLoad");
		stillLoading = str("stillLoading");
		completeFirstChapter = str("completeFirstChapter");
		couldntLoadLevel = str("couldntLoadLevel");
		completeEarlierLevels = str("completeEarlierLevels");
		errorLoadingSettingsAppVersion = str("errorLoadingSettingsAppVersion");
		unlockCampaignBought = str("unlockCampaignBought");
		unlockCampaignCancelled = str("unlockCampaignCancelled");
		unlockCampaignRestored = str("unlockCampaignRestored");
		isCompletedFemaleFormRu = str("isCompletedFemaleFormRu");
		controls = str("controls");
		usualControls = str("usualControls");
		inverse = str("inverse");
		touch = str("touch");
		leftVinF = str("leftVinF");
		rightVinF = str("rightVinF");
		sideOfTheScreenToTurnOn = str("sideOfTheScreenToTurnOn");
		leftVinM = str("leftVinM");
		rightVinM = str("rightVinM");
		thrust = str("thrust");
		orLeftArrowKeyOrAKey = str("orLeftArrowKeyOrAKey");
		orRightArrowKeyOrDKey = str("orRightArrowKeyOrDKey");
		antialiasing = str("antialiasing");
		pause = str("pause");
		bottom = str("bottom");
		top = str("top");
		left = str("left");
		right = str("right");
		pleaseRateThisGame = str("pleaseRateThisGame");
		rate = str("rate");
		cancel = str("cancel");
		onReplay = str("onReplay");
		always = str("always");
		never = str("never");
		brokenTimeRecord = str("brokenTimeRecord");
		timer = str("timer");
		auto = str("auto");
		portrait = str("portrait");
		portraitUpsideDown = str("portraitUpsideDown");
		landscapeLeft = str("landscapeLeft");
		landscapeRight = str("landscapeRight");
		orientation = str("orientation");
		canIMonetizaVideos = str("canIMonetizaVideos");
		doesNotShowVideo = str("doesNotShowVideo");
		nextLevel = str("nextLevel");
		unlockNextLevelAfterDelay = str("unlockNextLevelAfterDelay");
		unlockLevel = str("unlockLevel");
		unlockLevelAfterDelay = str("unlockLevelAfterDelay");
		winRTPortraitUpsDownToast = str("winRTPortraitUpsDownToast");
		Tutorial = str("Tutorial");
		Bucket = str("Bucket");
		Castle = str("Castle");
		SpaceShip = str("SpaceShip");
		Binary = str("Binary");
		DormantDanger = str("DormantDanger");
		GoodVsEvil = str("GoodVsEvil");
		Rockslide = str("Rockslide");
		Catapult = str("Catapult");
		Frigate = str("Frigate");
		Ladder = str("Ladder");
		Cell = str("Cell");
		Crossfire = str("Crossfire");
		Vortex = str("Vortex");
		Compactor = str("Compactor");
		RaceWithTime = str("RaceWithTime");
		TimeBomb = str("TimeBomb");
		Cave = str("Cave");
		Shelf = str("Shelf");
		Factory = str("Factory");
		MobiusLoop = str("MobiusLoop");
		Jaws = str("Jaws");
		AncientTemple = str("AncientTemple");
		ItsATrap = str("ItsATrap");
		HiddenCellar = str("HiddenCellar");
		CrazyCubes = str("CrazyCubes");
		Elevator = str("Elevator");
		EyeOfANeedle = str("EyeOfANeedle");
		TortureRoom = str("TortureRoom");
		HellCircle = str("HellCircle");
		workshop = str("workshop");
		rocketSkin = str("rocketSkin");
		usual = str("usual");
		cosmic = str("cosmic");
		telekinetic = str("telekinetic");
		touchBothSidesTutorial = str("touchBothSidesTutorial");
		hardcoreModeUnlocked = str("hardcoreModeUnlocked");
		hardcoreMode = str("hardcoreMode");
		thrustMorePowerful = str("thrustMorePowerful");
		legsWeaker = str("legsWeaker");
		separateTimeRecordsAndProgress = str("separateTimeRecordsAndProgress");
		toTurnTouchHardcoreButton = str("toTurnTouchHardcoreButton");
		telekineticSkinBought = str("telekineticSkinBought");
		telekineticSkinCancelled = str("telekineticSkinCancelled");
		telekineticSkinRestored = str("telekineticSkinRestored");
		buy = str("buy");
		requirementsForCosmicSkin = str("requirementsForCosmicSkin");
		freeFall = str("freeFall");
		cosmicSkinUnlockedHint = str("cosmicSkinUnlockedHint");
	}

	/// <summary>
	/// Returns true only when the language's XML was read and every string element had a unique
	/// name; on any failure it logs, returns false and leaves the previously loaded language in
	/// place.
	/// </summary>
	public static bool init(Language lang) {
		XDocument xDoc = null;
		// Only EN, RU and DE map to a resource, so any other Language value keeps xDoc null and
		// ends in the Couldnt L.init branch below.
		if(lang == Language.EN) {
			xDoc = (XMLParser.ReadXML("LANG_EN", true, false));
		} else if(lang == Language.RU) {
			xDoc = (XMLParser.ReadXML("LANG_RU", true, false));
		} else if(lang == Language.DE) {
			xDoc = (XMLParser.ReadXML("LANG_DE", true, false));
		}
		if(xDoc != null) {
			// The entries are collected in a local dictionary first, so a failure partway through
			// never leaves strings half loaded.
			Dictionary<string, string> loadedStrings = new Dictionary<string, string>();
			try {
				// xDoc.Element matches only the root, so a document whose root is not named
				// resources yields null here and the resulting NullReferenceException goes to the
				// catch; Descendants also picks up string elements nested at any depth, and
				// el.Value joins all of an element's inner text.
				foreach(XElement el in xDoc.Element("resources").Descendants("string")) {
					// Add throws on a repeated name, and a string element without a name attribute
					// throws when its Value is read. Either case ends up in the catch, so init
					// returns false and strings, initialized and lang_initialized are not updated.
					loadedStrings.Add (el.Attribute("name").Value, el.Value);
				}
				// Order matters: str reads initialized, strings and lang_initialized, so all three
				// must be set before initStaticStrings runs, or the fields would get
				// LOCALIZATION_NOT_LOADED or markers tagged with the old language.
				strings = loadedStrings;
				initialized = true;
				lang_initialized = lang.ToString();
				initStaticStrings();
				return true;
			} catch(System.Exception e) {
				UnityEngine.Debug.Log("Error in L.init, exception = " + e.ToString() );
				return false;
			}
		}
		// This point is reached when the language has no mapped resource or when XMLParser.ReadXML
		// gave back null.
		UnityEngine.Debug.Log ("Couldnt L.init");
		return false;
	}

	/// <summary>
	/// Returns marker text instead of throwing for a missing or empty entry. With RU loaded,
	/// str("menu") returns the text when the entry exists, STR_menu_RU_NF when the key is absent
	/// and STR_menu_RU_EMPTY when the element has no text. An empty name gives
	/// NAME_OF_STRING_IS_EMPTY, and any call before a successful init gives
	/// LOCALIZATION_NOT_LOADED.
	/// </summary>
	public static string str(string name) {
		if(initialized) {
			if(name != string.Empty) {
				try {
					string ret = strings[name];
					if(ret != string.Empty) {
						return ret;
					} else {
						return "STR_" + name + "_" + lang_initialized + "_EMPTY";
					}
				} catch(System.Collections.Generic.KeyNotFoundException) {
					return "STR_" + name + "_" + lang_initialized + "_NF";
				}
			}
			return "NAME_OF_STRING_IS_EMPTY";
		}
		return "LOCALIZATION_NOT_LOADED";
	}
	

	/// <summary>
	/// Appends C# source to the input field's current text: one field declaration for each loaded
	/// key, then an initStaticStrings method that assigns each key through str. A successful init
	/// must come first, because strings is null until then.
	/// </summary>
	public static void PrintAllStringNames(InputField inputField) {
		foreach(KeyValuePair<string,string> kvp in strings) {
			inputField.text = inputField.text + "public static string " + kvp.Key + ";\n";
		}
		// The second loop walks the same dictionary, so the assignments come out in the same order
		// as the declarations.
		inputField.text = inputField.text + "public static void initStaticStrings() {\n";
		foreach(KeyValuePair<string,string> kvp in strings) {
			inputField.text = inputField.text + kvp.Key + " = str(\"" + kvp.Key + "\");\n";
		}
		inputField.text = inputField.text + "}\n";
	}
}
