/*
 * Runs the game from one persistent object that also carries the camera. Awake builds the menu
 * level, loads saved settings through Global, then either finishes setup in
 * doWhenSettingsFinallyLoaded or shows a failed-load panel. SetLevels builds the level packs in
 * code. LoadLevel(int,int,...) finds a level, spawns its prefab and rocket through
 * LoadLevel(GameObject), then rebuilds the landing site and adds hints. Each frame Update turns
 * touch, mouse and keys into left and right thrust, steps the tutorial, and restarts or advances
 * after a loss or win, then moves the camera, parallax planes and compass. Progress lives in the
 * shared global object under "PP-LL" keys.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Used for screen and event logging through gaLogScreen and gaLogEvent; Awake also reads its
	/// bundleVersion to fill versionText.
	/// </summary>
	public GoogleAnalyticsV4 googleAnalytics;

	/// <summary>
	/// Tag names that LoadLevel matches against the direct children of the loaded level, to tie the
	/// hints on levels 1-5 and 1-6 to their triggers.
	/// </summary>
	public class GameConstants
	{
		public static string TAG_TRIGGER_GOOD = "triggerGood";
		public static string TAG_TRIGGER_BAD = "triggerEvil";
		public static string TAG_TRIGGER_DYNAMIC = "dynamic";
	}

	/// <summary>
	/// UI canvas script holding the menu buttons, the back button and the tutorial panels that this
	/// controller shows, hides and creates.
	/// </summary>
	public ToolCanvasScript ToolCanvas;

	public GameObject UICanvasWorldSpace;
	public GameObject UIHintPrefab;
	public GameObject landingPSprefab;
	public GameObject prefabRocketUsual;
	public GameObject prefabRocketCosmic;
	public GameObject prefabRocketTelekinetic;
	/// <summary>
	/// The rocket in the scene. LoadLevel(GameObject) and RecreateRocket replace it. Update reads
	/// it every frame, so a rocket must exist from Awake's first level load onward.
	/// </summary>
	public RocketScript rocket;
	public GameObject prefabLevelMenu;
	/// <summary>
	/// The level prefab instance now in the scene. LoadLevel(GameObject) destroys it before it
	/// creates the next one.
	/// </summary>
	public GameObject loadedLevel;

	/// <summary>
	/// Pack id (not list index) of the level being played. It is set only after
	/// LoadLevel(int,int,...) has found the level, and LoadNextLevel and the restart path read it
	/// back.
	/// </summary>
	[HideInInspector]
	public int currentLevelPackId;

	[HideInInspector]
	public int currentLevelId;

	/// <summary>
	/// Level timer. It is hidden on every level load and started when the tutorial's camera returns
	/// to the rocket.
	/// </summary>
	public TimerScript Timer;
	/// <summary>
	/// Spawn marker taken from the loaded level's LevelPrefabScript. RecreateRocket spawns there
	/// too, so it needs a level to be loaded.
	/// </summary>
	public GameObject RocketPosition;
	/// <summary>
	/// Landing target for the compass and the tutorial camera. LoadLevel(int,int,...) swaps the
	/// level's own landing object for a fresh copy of landingPSprefab.
	/// </summary>
	public GameObject LandingSite;
	/// <summary>
	/// Parallax planes that Update moves every frame. Planes 1 to 4 trail the camera by shrinking
	/// amounts, and plane 5 follows it exactly.
	/// </summary>
	public GameObject backgroundPlane1;
	public GameObject backgroundPlane2;
	public GameObject backgroundPlane3;
	public GameObject backgroundPlane4;
	public GameObject backgroundPlane5;
	/// <summary>
	/// Awake reads the position of its first child once into cloudsBottomInitialPos. That height is
	/// the lowest the camera's bottom edge may reach.
	/// </summary>
	public GameObject CloudsBottomTiling;
	public Vector2 cloudsBottomInitialPos;
	public GameObject FPSCounter;
	/// <summary>
	/// Orthographic half-heights meant for landscape screens.
	/// GetCameraSizeAccordingToDeviceOrientation scales them up on portrait screens.
	/// </summary>
	public float cameraStandartSize;
	public float cameraCloseUpSize;
	public float cameraMenuSize;
	public float cameraWorkshopSize;
	/// <summary>
	/// Landscape size the camera is currently aiming at. SetCameraSize sets it from the screen
	/// type, and UpdateCameraMovingToObject lerps it toward cameraFocusSize.
	/// </summary>
	private float currentLandscapeCameraSize;

	private Camera cam;
	/// <summary>
	/// UpdateCamera adds this to the focus position in FocusOnObject mode.
	/// UpdateCameraMovingToObject uses it as the camera's absolute z.
	/// </summary>
	public float cameraZPosition = -10.0f;
	public Toast toast;
	public MessageText messageText;
	/// <summary>
	/// Shake settings. Shake lasts shakeDuration seconds, shakeSpeed sets how far the noise sample
	/// moves over that time, and shakeMagnitude is the peak offset per axis before fading.
	/// </summary>
	public float shakeDuration;
	public float shakeSpeed;
	public float shakeMagnitude;

	[Header("Camera positions")]
	public GameObject camSettingsPosition;

	public GameObject camLevelSelectPosition;
	public GameObject camWorkshopPosition;
	/// <summary>
	/// Random noise offset picked in StartShake so that successive shakes follow different paths.
	/// </summary>
	private float shakeRandomStart;
	private bool isCameraShaking = false;
	private float shakeElapsed;
	/// <summary>
	/// Blur image effect on this object. Awake stores its inspector blurSize in blurSizeDefault,
	/// and setBlur(true) animates back to that size.
	/// </summary>
	private UnityStandardAssets.ImageEffects.BlurOptimized blurOptimized;
	private float blurSizeDefault;
	public float BlurSizeDefault
	{
		get { return blurSizeDefault; }
	}

	/// <summary>
	/// Tutorial stages in the order SetNextTutorialStep walks them. Update checks the player's
	/// input against the current stage to decide when to advance.
	/// </summary>
	private enum TutorialStep
	{
		TouchLeftSide,
		TouchRightSide,
		CanTurnOnBothEngines,
		LandHereCameraClose,
		LandHereCameraUsual,
	}

	private TutorialStep currentTutorialStep;
	public bool isTutorial = false;

	/// <summary>
	/// MovingToObject glides toward cameraFocusObject and switches to FocusOnObject on arrival.
	/// FocusOnObject pins the camera to that object. UpdateCamera has no branch for MoveWASD, so in
	/// that state only the floor clamp moves the camera.
	/// </summary>
	public enum CameraState
	{
		MovingToObject,
		FocusOnObject,
		MoveWASD
	}

	/// <summary>
	/// LoadLevel(GameObject) and setCameraMovingToObject change this, and
	/// UpdateCameraMovingToObject sets it to FocusOnObject on arrival.
	/// </summary>
	public CameraState currentCameraState;
	public GameObject cameraFocusObject = null;
	public float cameraFocusSize;
	/// <summary>
	/// Offset added to the focus object's position. The tutorial sets it to 3 units up for the
	/// landing-site close-up, and other cases restore camerPaddingForRocket.
	/// </summary>
	public Vector3 cameraPadding;
	public float cameraDefaultSpeed;
	public float cameraMenuSpeed;
	/// <summary>
	/// Camera travel speed in world units per second while MovingToObject. setCameraMovingToObject
	/// overwrites it on each call.
	/// </summary>
	public float cameraSpeed;
	public Vector3 camerPaddingForRocket;

	/// <summary>
	/// Singleton set in Awake. Many methods reach state through instance rather than this, so they
	/// behave the same when called on the singleton.
	/// </summary>
	public static GameController instance = null;
	[HideInInspector]public ScreenType currentScreen = ScreenType.MainMenuScreen;
	[HideInInspector]public SystemLanguage systemLanguage;
	/// <summary>
	/// Settings and progress: best times, fail counts, unlocked ids, skin and options. After
	/// changes to best times, fail counts, the background or unlock credits, the code writes it
	/// back with Global.Save.
	/// </summary>
	[HideInInspector]public Global global;
	/// <summary>
	/// True only when Global.Load returned settings. While false, Start skips audio setup and the
	/// main menu ignores input.
	/// </summary>
	[HideInInspector]public bool globalLoaded = false;
	public bool isLevelWon = false;

	/// <summary>
	/// Packs in play order. LoadNextLevel depends on this order to find the following pack. Several
	/// helpers below take a list index rather than a pack id.
	/// </summary>
	public List<LevelPack> levelPacksList = new List<LevelPack>();

	/// <summary>
	/// Turns each object in the list on or off. The list must not contain null entries.
	/// </summary>
	public void SetActiveListOfGameObjects(List<GameObject> listGO, bool activate)
	{
		foreach (GameObject _gameObject in listGO) {
			_gameObject.SetActive (activate);
		}
	}

	/// <summary>
	/// Screen titles passed to gaLogScreen. Awake logs the failed-settings and main-menu screens,
	/// and LoadLevel logs the play screen.
	/// </summary>
	[HideInInspector]public static string gaScreenFailedLoadSettings = "Failed load settings";
	[HideInInspector]public static string gaScreenMainMenu = "Main Menu";
	[HideInInspector]public static string gaScreenSettingsMenu = "Settings Menu";
	[HideInInspector]public static string gaScreenWorkshopMenu = "Workshop Menu";
	[HideInInspector]public static string gaScreenAboutMenu = "About Menu";
	[HideInInspector]public static string gaScreenLevelPacksMenu = "Level Packs Menu";
	[HideInInspector]public static string gaScreenLevelsMenu = "Levels Menu";

	[HideInInspector]public static string gaScreenPlay = "Play Screen";
	[HideInInspector]public static string gaScreenPlayPaused = "Play Paused Screen";
	[HideInInspector]public static string gaScreenUnlockNextLevel = "Unlock Next Level Screen";
	[HideInInspector]public static string gaScreenRateGame = "Rate Game Screen";

	public GameObject skyObject;
	/// <summary>
	/// When set, shows versionText and forces the FPS counter on whatever global.showFPS says.
	/// </summary>
	public bool isDebug;
	private string debugVersion;
	public Text versionText;

	public GameObject triggerExplosionEvilPrefab;
	public GameObject triggerExplosionGoodPrefab;

	/// <summary>
	/// setBlurActivated clears it while blur is on and sets it when blur is off.
	/// </summary>
	public bool updateBackground;
	/// <summary>
	/// SunScript of the active background, chosen in SetBackground. setBlurActivated pauses or
	/// plays the clouds in its cloudsList.
	/// </summary>
	public SunScript sunScript;

	[Header("Backgrounds")]
	public List<PolygonMesh> bckgListMountainsEarth;
	public GameObject bottomRectEarth;
	public SunScript sunScriptEarth;
	public List<PolygonMesh> bckgListMountainsMars;
	public SunScript sunScriptMars;
	public GameObject bottomRectMars;

	/// <summary>
	/// Level prefabs that SetLevels attaches to Level entries. Play order comes from SetLevels, not
	/// from the order of these fields.
	/// </summary>
	[Header("Levels prefabs")]
	public GameObject lvlPrfbBeginnerLevel1;
	public GameObject lvlPrfbBeginnerLevel2;
	public GameObject lvlPrfbBeginnerLevel3;
	public GameObject lvlPrfbBeginnerLevel4;
	public GameObject lvlPrfbLevel20160310;
	public GameObject lvlPrfbLevel20160312;
	public GameObject lvlPrfbLevel20160320;
	public GameObject lvlPrfbLevel20160411;
	public GameObject lvlPrfbLevel20160411_2;
	public GameObject lvlPrfbLevel20160411_3;
	public GameObject lvlPrfbLevel20160412;
	public GameObject lvlPrfbLevel20160412_2;
	public GameObject lvlPrfbLevel20160414;
	public GameObject lvlPrfbLevel20160415;
	public GameObject lvlPrfbLevel20160617easier;
	public GameObject lvlPrfbLevel20160620;
	public GameObject lvlPrfbLevel20160630;
	public GameObject lvlPrfbLevel20160715;
	public GameObject lvlPrfbLevel20160715_2;
	public GameObject lvlPrfbLevel20160715_3;
	public GameObject lvlPrfbLevel20160418_2;
	public GameObject lvlPrfbLevel20160720;
	public GameObject lvlPrfbLevel20160720_2;
	public GameObject lvlPrfbLevel20160721;
	public GameObject lvlPrfbLevel20160721_2;
	public GameObject lvlPrfbLevel20160722;
	public GameObject lvlPrfbLevel20160723;
	public GameObject lvlPrfbLevel20160724;
	public GameObject lvlPrfbLevel20160724_2;
	public GameObject lvlPrfbLevel20160725;
	public GameObject lvlPrfbLevel20161224;
	public GameObject lvlPrfbLevelMenuForTrailer;

	/// <summary>
	/// Background now shown. SetBackground copies it into global.activeBckg and saves, and
	/// doWhenSettingsFinallyLoaded restores it from there.
	/// </summary>
	public Background activeBackground;
	public enum Background
	{
		Earth,
		Mars
	}

	/// <summary>
	/// Switches between the two backgrounds. It activates one set of mountains, sun and bottom
	/// rectangle and deactivates the other, and saves the choice. By default the new sun starts at
	/// the same fraction of its day cycle as the outgoing one.
	/// </summary>
	public void SetBackground(Background bckg, bool setSameRelativeTime = true) {
		var backgroundEarth = (bckg == Background.Earth);
		var backgroundMars = (bckg == Background.Mars);

		// Fraction of the day already passed on the outgoing background. For example, Earth at
		// curTime 30 of a 120-long cycle gives 0.25, so a Mars cycle of length 200 resumes at 50.
		float relativeTime = 0.5f;
		if (activeBackground == Background.Earth) {
			relativeTime = sunScriptEarth.curTime / sunScriptEarth.dayNightLength;
		} else if (activeBackground == Background.Mars){
			relativeTime = sunScriptMars.curTime / sunScriptMars.dayNightLength;
		}

		// activeBackground changes only after the old sun has been read. Otherwise the fraction
		// would come from the wrong sun.
		activeBackground = bckg;
		global.activeBckg = activeBackground;
		Global.Save (global, true);

		if (backgroundEarth) {
			sunScript = sunScriptEarth;
		} else if (backgroundMars) {
			sunScript = sunScriptMars;
		}

		// Every Earth mesh is toggled. Colors are refreshed only when Earth is the one turning on.
		foreach (PolygonMesh pm in bckgListMountainsEarth) {
			pm.gameObject.SetActive (backgroundEarth);
			if (backgroundEarth) {
				pm.SetColors ();
			}
		}
		sunScriptEarth.gameObject.SetActive (backgroundEarth);
		if (backgroundEarth) {
			// With setSameRelativeTime false the sun keeps its own curTime. StartMethod runs
			// either way.
			if (setSameRelativeTime) {
				sunScriptEarth.curTime = relativeTime * sunScriptEarth.dayNightLength;
			}
			sunScriptEarth.StartMethod ();
		}
		bottomRectEarth.SetActive (backgroundEarth);

		foreach (PolygonMesh pm in bckgListMountainsMars) {
			pm.gameObject.SetActive (backgroundMars);
			if (backgroundMars) {
				pm.SetColors ();
			}
		}
		sunScriptMars.gameObject.SetActive (backgroundMars);
		if (backgroundMars) {
			if (setSameRelativeTime) {
				sunScriptMars.curTime = relativeTime * sunScriptMars.dayNightLength;
			}
			sunScriptMars.StartMethod ();
		}
		bottomRectMars.SetActive (backgroundMars);
	}

	/// <summary>
	/// Rebuilds levelPacksList from nothing: pack 1 with 16 levels and pack 2 with 15. Pack 1 ids
	/// are assigned by hand and do not follow list order (id 16 comes second), so a level's id is
	/// not its displayed number.
	/// </summary>
	public void SetLevels(){
		levelPacksList.Clear ();

		// Each level is added and then gets its prefab through the last element of the list, so
		// every Add must be followed by its prefab line.
		levelPacksList.Add (new LevelPack (1, "1"));
		int numerator = 1;
		levelPacksList[0].levelsList.Add(new Level (1, L.Tutorial, string.Empty, 2.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbBeginnerLevel1;
		levelPacksList[0].levelsList.Add(new Level (16, FirstLetterToUpper(L.freeFall), string.Empty, 2.5f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20161224;
		levelPacksList[0].levelsList.Add(new Level (2, L.Bucket, string.Empty, 2.5f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbBeginnerLevel2;
		levelPacksList[0].levelsList.Add(new Level (3, L.Castle, string.Empty, 3.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160721;
		levelPacksList[0].levelsList.Add(new Level (4, L.SpaceShip, string.Empty, 3.5f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbBeginnerLevel3;
		levelPacksList[0].levelsList.Add(new Level (5, L.Binary, string.Empty, 3.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160715;
		levelPacksList[0].levelsList.Add(new Level (6, L.DormantDanger, string.Empty, 3.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160715_2;
		levelPacksList[0].levelsList.Add(new Level (7, L.GoodVsEvil, string.Empty, 3.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160715_3;
		levelPacksList[0].levelsList.Add(new Level (8, L.Rockslide, string.Empty, 4.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160721_2;
		levelPacksList[0].levelsList.Add(new Level (9, L.Catapult, string.Empty, 4.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160725;
		levelPacksList[0].levelsList.Add(new Level (10, L.Frigate, string.Empty, 4.5f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160724;
		levelPacksList[0].levelsList.Add(new Level (11, L.Ladder, string.Empty, 4.5f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbBeginnerLevel4;
		levelPacksList[0].levelsList.Add(new Level (12, L.Cell, string.Empty, 5.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160724_2;
		levelPacksList[0].levelsList.Add(new Level (13, L.Crossfire, string.Empty, 5.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160723;
		levelPacksList[0].levelsList.Add(new Level (14, L.Vortex, string.Empty, 5.0f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160414;
		levelPacksList[0].levelsList.Add(new Level (15, L.Compactor, string.Empty, 5.5f));
		levelPacksList[0].levelsList[levelPacksList[0].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160617easier;

		// Pack 2 ids come from numerator++, so they run 1 to 15 in list order.
		levelPacksList.Add (new LevelPack (2, "2"));

		numerator = 1;

		// Index of pack 2 in levelPacksList, which differs from its id of 2.
		int levelPackIndex = 1;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.RaceWithTime, string.Empty, 6.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160418_2;

		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.TimeBomb, string.Empty, 6.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160312;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.Cave, string.Empty, 6.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160620;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.Shelf, string.Empty, 6.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160630;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.Factory, string.Empty, 6.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160720_2;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.MobiusLoop, string.Empty, 6.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160412_2;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.Jaws, string.Empty, 6.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160411;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.AncientTemple, string.Empty, 6.5f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160720;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.ItsATrap, string.Empty, 6.5f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160411_2;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.HiddenCellar, string.Empty, 6.5f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160415;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.CrazyCubes, string.Empty, 7.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160411_3;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.Elevator, string.Empty, 8.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160310;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.EyeOfANeedle, string.Empty, 8.5f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160412;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.TortureRoom, string.Empty, 9.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160722;
		levelPacksList[levelPackIndex].levelsList.Add(new Level (numerator++, L.HellCircle, string.Empty, 9.0f));
		levelPacksList[levelPackIndex].levelsList[levelPacksList[levelPackIndex].levelsList.Count-1].prefabLevel = lvlPrfbLevel20160320;
	}

	/// <summary>
	/// Order matters here: cam is set before SetCameraSize, L is set up before SetLevels reads
	/// level names from it, and global exists before any setting is read.
	/// </summary>
	void Awake()
	{
		//resolve Single Instance - Only 1 instance of Game Controller - to Protect Singleton pattern
		if (instance == null) {
			// The menu level prefab loads before the instance is set; a duplicate builds no level.
			LoadLevel(prefabLevelMenu);
			instance = this;
			// The bundle version from the analytics component is what versionText shows when
			// isDebug is on.
			debugVersion = googleAnalytics.bundleVersion;
			blurOptimized = GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized> ();
			blurSizeDefault = blurOptimized.blurSize;
			updateBackground = true;
			systemLanguage = Application.systemLanguage;
			// SetCameraSize further down writes cam.orthographicSize, so cam must be fetched
			// before it.
			cam = GetComponent<Camera> ();
			toast.init();
			messageText.init();
			versionText.text = debugVersion;
			versionText.gameObject.SetActive (isDebug);

			globalLoaded = false;
			// When Global.Load returns null, defaults are built from the system language.
			// globalLoaded stays false, so the failed-load panel is shown and
			// doWhenSettingsFinallyLoaded is not called.
			global = Global.Load (true);
			if (global == null) {
				Debug.Log ("couldnt load settings");
				global = new Global (systemLanguage);
			} else {
				globalLoaded = true;
			}
			// SetLevels reads level names from L, so localization is set up before the level list
			// is built.
			L.initStaticStrings();
			if(!L.init(global.language)){
				Debug.Log("Couldnt load localization");
				Toast.Show("Couldnt load localization", 20);
			}
			SetLevels ();
			currentScreen = ScreenType.MainMenuScreen;
			SetCameraSize ();

			if (globalLoaded) {
				doWhenSettingsFinallyLoaded ();
			} else {
				// With no settings the play, settings and about buttons are hidden, and the
				// failed-load panel is placed under the tool canvas.
				ToolCanvas.PlayButton.gameObject.SetActive (false);
				ToolCanvas.SettingsButton.gameObject.SetActive (false);
				ToolCanvas.AboutButton.gameObject.SetActive (false);
				ToolCanvas.failedLoadSettingsPanel = Instantiate (ToolCanvas.prefabToolFailedLoadSettings);
				ToolCanvas.failedLoadSettingsPanel.transform.SetParent (ToolCanvas.gameObject.transform, false);
				gaLogScreen(gaScreenFailedLoadSettings);
			}
			// The first child of the bottom cloud tiling sets the floor that UpdateCamera and
			// UpdateCameraMovingToObject keep the camera above.
			cloudsBottomInitialPos = CloudsBottomTiling.transform.GetChild (0).position;
		} else if (instance != this) {
			Destroy (gameObject);
		}

		DontDestroyOnLoad(gameObject); // don't destroy this object
	}

	/// <summary>
	/// Turns sounds on, starts the intro music, and maps the 0-to-1 volume settings to mixer levels
	/// as 40·log10(v). For example, 0.5 gives about -12.04, 1 gives 0, and 0 or below is treated as
	/// 0.001, giving -120. The method does nothing while MusicManager.instance is null.
	/// </summary>
	public void setActiveSoundAndMusicAccordingToSettings (){
		if (MusicManager.instance != null) {
			MusicManager.instance.setSoundsEnabled (true);
			MusicManager.instance.setMusic (MusicManager.Music.Intro);
			MusicManager.instance.masterAudioMixer.SetFloat ("musicVol", Mathf.Log10 (global.musicVol <= 0f ? 0.001f : global.musicVol) * 40);
			MusicManager.instance.masterAudioMixer.SetFloat ("soundsVol", Mathf.Log10 (global.soundVol <= 0f ? 0.001f : global.soundVol) * 40);
		}
	}

	/// <summary>
	/// Finishes startup once settings exist. It sets up purchases and the GMA component, applies
	/// the FPS, audio, background, antialiasing and orientation settings, checks the stored rocket
	/// skin and marks the starting levels as unlocked.
	/// </summary>
	public void doWhenSettingsFinallyLoaded() {
		gaLogScreen(gaScreenMainMenu);
		purchaser = GetComponent<CompleteProject.Purchaser> ();
		purchaser.Setup ();
		gma = GetComponent<GMA> ();
		gma.init ();
		// The FPS counter shows when isDebug is on or global.showFPS is set.
		instance.FPSCounter.SetActive (instance.isDebug || global.showFPS);
		setActiveSoundAndMusicAccordingToSettings ();
		ToolCanvas.setMainMenuScreen (true);
		SetBackground (global.activeBckg);
		// QualitySettings.antiAliasing is assigned only when it differs from the setting.
		if (QualitySettings.antiAliasing != global.antialiasing) {
			QualitySettings.antiAliasing = global.antialiasing;
		}

		//set screen orientation
		if (instance.global.screenOrientation != Orientation.Auto) {
			// Auto leaves Screen.orientation alone. The four listed values lock it, and any other
			// value throws.
			switch (instance.global.screenOrientation) {
			case Orientation.LandscapeLeft:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;

			case Orientation.LandscapeRight:
				Screen.orientation = ScreenOrientation.LandscapeRight;
				break;

			case Orientation.Portrait:
				Screen.orientation = ScreenOrientation.Portrait;
				break;

			case Orientation.PortraitUpsideDown:
				Screen.orientation = ScreenOrientation.PortraitUpsideDown;
				break;

			default:
				throw new System.NotImplementedException ("screenOrientation = " + instance.global.screenOrientation);
			}
		}

		// A stored skin whose condition no longer holds falls back to UsualSkin. The fallback is
		// not saved here.
		if (global.rocketSkin == RocketSkin.CosmicSkin) {
			if (!RocketScript.RequirementsForCosmicSkinAreMet ()) {
				global.rocketSkin = RocketSkin.UsualSkin;
			}
		} else if (global.rocketSkin == RocketSkin.TelekineticSkin) {
			if (!global.TSB) {
				global.rocketSkin = RocketSkin.UsualSkin;
			}
		}
		// The rocket from Awake's menu level load was built before this skin check, so a non-usual
		// skin needs a fresh rocket.
		if (global.rocketSkin != RocketSkin.UsualSkin) {
			//if skin for rocket is not UsualSkin, i.e. CosmicSkin or TelekinaticSkin, then we need to recreate rocket here to make it with that skin
			instance.RecreateRocket (instance.global.rocketSkin);
			// The old rocket, and so its engine block, was destroyed, so the camera must aim at
			// the new one.
			cameraFocusObject = rocket.engineBlockGameObject;
		}

		// Keys of the first six pack-1 levels in play order (ids 1, 16, 2, 3, 4, 5). They are
		// added on every call, whatever is already stored.
		global.unLId.Add ("01-01");
		global.unLId.Add ("01-02");
		global.unLId.Add ("01-03");
		global.unLId.Add ("01-04");
		global.unLId.Add ("01-05");
		global.unLId.Add ("01-16");
	}

	public CompleteProject.Purchaser purchaser;
	public GMA gma;

	/// <summary>
	/// Starts the campaign purchase and logs the call, with the current screen as the event label.
	/// </summary>
	public void BUnC() {
		purchaser.BuyUnlockCampaign ();
		gaLogEvent ("Call purchase", "Unlock campaign", currentScreen.ToString (), 1);
	}

	/// <summary>
	/// Starts the skin purchase and logs it the same way as BUnC.
	/// </summary>
	public void BTS() {
		purchaser.BuyTelekineticSkin ();
		gaLogEvent ("Call purchase", "Telekinetic skin", currentScreen.ToString (), 1);
	}

	public void ShowRewardVideo() {
		gma.ShowRewardBasedVideo ();
	}

	/// <summary>
	/// Thin wrappers, so other scripts log through GameController.instance instead of holding the
	/// analytics component.
	/// </summary>
	public void gaLogScreen(string title) {
		googleAnalytics.LogScreen (title);
	}

	public void gaLogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
		googleAnalytics.LogEvent (eventCategory, eventAction, eventLabel, value);
	}

	// Use this for initialization
	void Start ()
	{
		// Start runs after every scene object's Awake. This second audio setup covers the case
		// where MusicManager.instance was still null during Awake and the first call did nothing.
		if (globalLoaded) {
			setActiveSoundAndMusicAccordingToSettings ();
		}
	}

	/// <summary>
	/// The play screen uses cameraStandartSize and every other screen uses cameraMenuSize. The size
	/// is written without the portrait adjustment, which UpdateCamera applies in FocusOnObject
	/// mode.
	/// </summary>
	public void SetCameraSize() {
		if(currentScreen == ScreenType.PlayScreen) {
			currentLandscapeCameraSize = cameraStandartSize;
		} else {
			currentLandscapeCameraSize = cameraMenuSize;
		}
		cam.orthographicSize = currentLandscapeCameraSize;
	}

	/// <summary>
	/// Loads a level by pack id and level id. It returns false and changes nothing if either id is
	/// not found. On success it switches to the play screen, spawns the prefab, rebuilds the
	/// landing site, places hints, optionally toasts the level title, and either starts the
	/// tutorial or a 3-2-1 countdown.
	/// </summary>
	public bool LoadLevel (int levelPackId, int levelId, bool showToastWithLevelPAckAndLevel, bool isRestart) {
		foreach (LevelPack lp in levelPacksList) {
			if (lp.id == levelPackId) {
				foreach (Level level in lp.levelsList) {
					if (level.id == levelId) {
						// State from the previous attempt is cleared before the new level appears:
						// message, win flag and any camera shake in progress.
						MessageText.Hide ();
						isLevelWon = false;
						isCameraShaking = false;
						instance.currentScreen = ScreenType.PlayScreen;
						ToolCanvas.SetBackButtonMode (ToolCanvasScript.BackButtonMode.PauseButton);
						MusicManager.instance.setMusic (MusicManager.Music.Game, 0.01f);
						instance.gaLogScreen (GameController.gaScreenPlay);

					// The screen is already PlayScreen, so LoadLevel(GameObject) turns off the
					// rocket's steam, and SetCameraSize picks the play size.
					instance.LoadLevel (level.prefabLevel);
						instance.SetCameraSize ();
						currentLevelPackId = levelPackId;
						currentLevelId = levelId;

						instance.Timer.Hide ();
						// The tutorial runs only on the first, non-restart, non-hardcore start of
						// level 1-1. The countdown further down uses the opposite condition, so
						// exactly one of the two happens.
						if (currentLevelPackId == 1 && currentLevelId == 1 && !isRestart && !global.hardcore) {
							//that means user started 1-1.  let's start tutorial
							SetLevelAsTutorial ();
						}

						//Landing Site making
						ParticleSystem levelLandingParticles = loadedLevel.GetComponent<LevelPrefabScript> ().LandingSite.GetComponent<ParticleSystem> ();
						// The new landing site takes the level's landing position, rotation,
						// parent, collider width and emission rate.
						GameObject newLandingSite = Instantiate (landingPSprefab, levelLandingParticles.transform.position, levelLandingParticles.transform.rotation);
						ParticleSystem newLandingParticles = newLandingSite.GetComponent<ParticleSystem> ();
						BoxCollider2D levelLandingCollider = levelLandingParticles.GetComponent<BoxCollider2D> ();
						BoxCollider2D newLandingCollider = newLandingParticles.gameObject.GetComponent<BoxCollider2D> ();
						// Only the collider width comes from the level. Height 0.66 and y offset
						// 0.17 are fixed for every level.
						float landingColliderHeight = 0.66f;
						float landingColliderOffsetY = 0.17f;
						newLandingCollider.size = new Vector2 (levelLandingCollider.size.x, landingColliderHeight);
						newLandingCollider.offset = new Vector2 (levelLandingCollider.offset.x, landingColliderOffsetY);

						LandingSite = newLandingSite;
						newLandingParticles.SetEmissionRate(levelLandingParticles.GetEmissionRate());
						newLandingSite.transform.parent = levelLandingParticles.transform.parent;
						// Emission radius is half the collider width, so particles span the pad.
						// For example, a width of 6 gives radius 3.
						newLandingParticles.SetShapeRadius(newLandingCollider.size.x / 2f);
						// The level's original landing object is destroyed, and LevelPrefabScript
						// and LandingSite both point at the copy from then on.
						Destroy (levelLandingParticles.gameObject);
						loadedLevel.GetComponent<LevelPrefabScript> ().LandingSite = newLandingParticles.gameObject;

						// World-space UI from the previous level, such as hints, is removed.
						// CompassText is kept because Update reuses it every frame.
						foreach (Transform _child in UICanvasWorldSpace.transform) {
						if(_child.name != "CompassText"){
							Destroy (_child.gameObject);
						}
							
						}

						// Level 1-5 gets two good-trigger hints. They are tied to the first and
						// second good-tagged direct children in hierarchy order, and the scan
						// stops after the second. A hint with no matching trigger gets no
						// DestroyOnTriggerScript.
						if (currentLevelPackId == 1 && currentLevelId == 5) {
							HintScript hintScriptGoodLeft = Instantiate (UIHintPrefab).GetComponent<HintScript>();
							hintScriptGoodLeft.Init ();
							hintScriptGoodLeft.transform.SetParent (UICanvasWorldSpace.transform, false);
							hintScriptGoodLeft.SetPosition (new Vector3 (-57, -44));
							hintScriptGoodLeft.SetArrowPosition (HintScript.ArrowPosition.Left);
							hintScriptGoodLeft.SetType (HintScript.Type.Good);

							HintScript hintScriptGoodRight = Instantiate (UIHintPrefab).GetComponent<HintScript>();
							hintScriptGoodRight.Init ();
							hintScriptGoodRight.transform.SetParent (UICanvasWorldSpace.transform, false);
							hintScriptGoodRight.SetPosition (new Vector3 (352, -44));
							hintScriptGoodRight.SetArrowPosition (HintScript.ArrowPosition.Right);
							hintScriptGoodRight.SetType (HintScript.Type.Good);

							// Counts good-tagged children as they are found: the first goes to the
							// left hint and the second to the right.
							int triggerCounterGood = 0;
							for (int i = 0; i < loadedLevel.transform.childCount; i++) {
								Transform child = loadedLevel.transform.GetChild (i);

								if (child.CompareTag (GameConstants.TAG_TRIGGER_GOOD)) {
									triggerCounterGood++;
									if (triggerCounterGood == 1) {
										DestroyOnTriggerScript destroyOnTrigger = hintScriptGoodLeft.gameObject.AddComponent<DestroyOnTriggerScript>();
										destroyOnTrigger.triggerList.Add (child.gameObject.GetComponent<TriggerScript> ());
									} else if (triggerCounterGood == 2) {
										DestroyOnTriggerScript destroyOnTrigger = hintScriptGoodRight.gameObject.AddComponent<DestroyOnTriggerScript>();
										destroyOnTrigger.triggerList.Add (child.gameObject.GetComponent<TriggerScript> ());
									}
									if (triggerCounterGood >= 2) {
										break;
									}
								}
							}

						}

						// Level 1-6 gets one bad-trigger hint, tied to the first evil-tagged
						// direct child of the level.
						if (currentLevelPackId == 1 && currentLevelId == 6) {
							HintScript hintScript = Instantiate (UIHintPrefab).GetComponent<HintScript>();
							hintScript.Init ();
							hintScript.transform.SetParent (UICanvasWorldSpace.transform, false);
							hintScript.SetPosition (new Vector3 (162, -120));
							hintScript.SetArrowPosition (HintScript.ArrowPosition.Bottom);
							hintScript.SetType (HintScript.Type.Bad);

							for (int i = 0; i < loadedLevel.transform.childCount; i++) {
								Transform child = loadedLevel.transform.GetChild (i);

								if (child.CompareTag (GameConstants.TAG_TRIGGER_BAD)) {
									DestroyOnTriggerScript destroyOnTrigger = hintScript.gameObject.AddComponent<DestroyOnTriggerScript>();
									destroyOnTrigger.triggerList.Add (child.gameObject.GetComponent<TriggerScript> ());
									break;
								}
							}

						}

						if (showToastWithLevelPAckAndLevel) {
							// The shown number is the list index plus one, not the id. For
							// example, pack 1 id 16 is shown as level 2. The name is quoted only
							// when it is not empty.
							Toast.Show (L.chapter + " \"" + instance.getLevelPack (instance.currentLevelPackId).name + "\" " + L.levelStr + " " + (instance.getLevelIndex (instance.currentLevelPackId, instance.currentLevelId) + 1) + (level.levelName != string.Empty ? (" - \"" + level.levelName + "\"") : string.Empty));
						}
					// UpdateCamera runs first so that cam already sits on the new rocket. The
					// countdown then appears 5 units above it. Update gives no thrust while
					// blockyTimer is non-null.
					if (currentLevelPackId != 1 || currentLevelId != 1 || isRestart || global.hardcore) {
						blockyTimer = Instantiate (BlockyNumbersTimerPrefab);
						UpdateCamera ();
						blockyTimer.GetComponent<TimerBlockyNumbers> ().StartTimer321 (cam.transform.position + Vector3.up * 5, ToolCanvas, true, 0.035f);
					}


						return true;
					}
				}
				// A pack with the right id that lacks the level ends the search with false; later
				// packs are not checked.
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first pack whose id matches, or null.
	/// </summary>
	public LevelPack getLevelPack(int levelPackId){
		foreach (LevelPack lp in levelPacksList) {
			if (lp.id == levelPackId) {
				return lp;
			}
		}
		return null;
	}

	/// <summary>
	/// Gives -1 when the id is unknown, since IndexOf finds no null entry.
	/// </summary>
	public int getLevelPackIndex (int levelPackId){
		return levelPacksList.IndexOf (getLevelPack (levelPackId));
	}

	/// <summary>
	/// Expects an existing pack id. For an unknown one getLevelPack returns null, and reading its
	/// levelsList throws.
	/// </summary>
	public Level getLevel (int levelPackId, int levelId){
		foreach (Level level in getLevelPack(levelPackId).levelsList) {
			if (level.id == levelId) {
				return level;
			}
		}
		return null;
	}

	/// <summary>
	/// Position in the pack's list. For example, (1, 16) gives 1 and (2, 15) gives 14.
	/// </summary>
	public int getLevelIndex (int levelPackId, int levelId){
		return getLevelPack(levelPackId).levelsList.IndexOf (getLevel (levelPackId, levelId));
	}

	/// <summary>
	/// True when the level is at the end of its pack's list. It also returns true when the pack or
	/// level is not found. For example, (1, 15) sits at index 15 of 16, giving true; (2, 14) sits
	/// at index 13 of 15, giving false.
	/// </summary>
	public bool checkIfLevelLastInLevelPack (int levelPackId, int levelId) {
		bool result = true;
		foreach (LevelPack lp in levelPacksList) {
			if (lp.id == levelPackId) {
				foreach (Level level in lp.levelsList) {
					if (level.id == levelId) {
						int index = lp.levelsList.IndexOf (level);
						if (index < lp.levelsList.Count - 1) {
							return false;
						} else {
							return true;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Loads the level after the given one, crossing into the next pack after a pack's last level.
	/// It returns false at the very end, when the unlock panel is shown instead, or when loading
	/// fails.
	/// </summary>
	public bool LoadNextLevel (int levelPackId, int levelId) {
		bool levelIsLast = checkIfLevelLastInLevelPack (levelPackId, levelId);
		if (levelIsLast) {
			if (levelPackId == instance.levelPacksList [instance.levelPacksList.Count - 1].id) {
				//congratulations
				return false;
			}
		}
		// For example, from (1, 15), the last of pack 1, the next level is pack 2 id 1. From (1,
		// 1) it is list index 1, which is id 16.
		for (int lpi = 0; lpi < levelPacksList.Count; lpi++) {
			LevelPack currentLevelPack = levelPacksList [lpi];
			if (currentLevelPack.id == levelPackId) {
				LevelPack nextLevelPack = currentLevelPack;
				if (levelIsLast) {
					nextLevelPack = levelPacksList [lpi + 1];
				}

				// Defaults to the first level of nextLevelPack. That default is kept only when the
				// current level was the last one.
				Level nextLevel = nextLevelPack.levelsList [0];
				if (!levelIsLast) {
					for (int li = 0; li < currentLevelPack.levelsList.Count; li++) {
						Level currentLevel = currentLevelPack.levelsList [li];
						if (currentLevel.id == levelId) {
							nextLevel = currentLevelPack.levelsList [li + 1];
							break;
						}
					}
				}
				// Unless the campaign is bought, a locked next level needs an unlock credit. With none left the
				// unlock panel opens and loading stops. Otherwise one credit is spent and the
				// level id is saved.
				if (!instance.global.LUnB && !instance.global.unLId.Contains (instance.getResourceLabyrinthLevelName (nextLevelPack.id, nextLevel.id)) && instance.global.canUnL <= 0) {
					this.ToolCanvas.ActivateUnlockLevelPanelInGame ();
					return false;
				} else if (!instance.global.LUnB && !instance.global.unLId.Contains (instance.getResourceLabyrinthLevelName (nextLevelPack.id, nextLevel.id)) && instance.global.canUnL > 0) {
					instance.global.canUnL--;
					instance.global.unLId.Add (instance.getResourceLabyrinthLevelName (nextLevelPack.id, nextLevel.id));
					Global.Save (global, true);
				}
				// Pack 1 plays on Earth and pack 2 on Mars. Other ids keep the current background.
				// The default keeps the same relative time of day.
				if (nextLevelPack.id == 1) {
					instance.SetBackground (Background.Earth);
				} else if (nextLevelPack.id == 2) {
					instance.SetBackground (Background.Mars);
				}
				// showToast true and isRestart false: the title toast appears, and only 1-1 can
				// start the tutorial.
				return LoadLevel (nextLevelPack.id, nextLevel.id, true, false);
			}
		}
		return false;
	}

	/// <summary>
	/// Starts the tutorial at TouchLeftSide. It creates two touch panels from one prefab, only if
	/// none exist yet, at sibling index 0 so they draw behind the rest of the canvas. It then shows
	/// the first prompt.
	/// </summary>
	public void SetLevelAsTutorial ()
	{
		isTutorial = true;
		currentTutorialStep = TutorialStep.TouchLeftSide;
		// CloseTutorial destroys both panels and clears the references, so they are rebuilt on the
		// next tutorial.
		if(ToolCanvas.TutorialTouchPanel == null){
		ToolCanvas.TutorialTouchPanel = Instantiate (ToolCanvas.prefabTutorialTouchPanel);
		ToolCanvas.TutorialTouchPanel.transform.SetParent (ToolCanvas.transform, false);
		ToolCanvas.TutorialTouchPanel.transform.SetSiblingIndex(0);

		ToolCanvas.TutorialTouchPanel2 = Instantiate (ToolCanvas.prefabTutorialTouchPanel);
		ToolCanvas.TutorialTouchPanel2.transform.SetParent (ToolCanvas.transform, false);
		ToolCanvas.TutorialTouchPanel2.transform.SetSiblingIndex(0);
		ToolCanvas.TutorialTouchPanel2.SetActive (false);
		}

		// Pivot x 0 makes later scaling shrink a panel toward its left edge. The next step moves
		// the first panel's pivot to x 1, toward the right edge.
		ToolCanvas.TutorialTouchPanel.GetComponent<RectTransform>().pivot = new Vector2 (0, 0.5f);
		ToolCanvas.TutorialTouchPanel2.GetComponent<RectTransform>().pivot = new Vector2 (0, 0.5f);


		// The prompt names which engine the left side fires. With controlsInverse the words swap,
		// matching Update swapping thrust after its tutorial check.
		if (!instance.global.controlsInverse) {
			string str = FirstLetterToUpper (L.touch) + " " + L.leftVinF + " " + L.sideOfTheScreenToTurnOn + " " + L.leftVinM + " " + L.thrust;
			MessageText.Show (str);
		} else {
			string str = FirstLetterToUpper (L.touch) + " " + L.leftVinF + " " + L.sideOfTheScreenToTurnOn + " " + L.rightVinM + " " + L.thrust;
			MessageText.Show (str);
		}
	}

	/// <summary>
	/// Advances exactly one tutorial step per call and updates panels, message and camera for the
	/// new step. It does nothing when no tutorial is running. At LandHereCameraUsual the call
	/// closes the tutorial.
	/// </summary>
	public void SetNextTutorialStep ()
	{
		if (isTutorial) {
			if (currentTutorialStep == TutorialStep.TouchLeftSide) {
				currentTutorialStep = TutorialStep.TouchRightSide;
				ToolCanvas.TutorialTouchPanel.GetComponent<RectTransform> ().pivot = new Vector2 (1.0f, 0.5f);


				if (!instance.global.controlsInverse) {
					string str = FirstLetterToUpper (L.touch) + " " + L.rightVinF + " " + L.sideOfTheScreenToTurnOn + " " + L.rightVinM + " " + L.thrust;
					MessageText.Show (str);
				} else {
					string str = FirstLetterToUpper (L.touch) + " " + L.rightVinF + " " + L.sideOfTheScreenToTurnOn + " " + L.leftVinM + " " + L.thrust;
					MessageText.Show (str);
				}

			} else if (currentTutorialStep == TutorialStep.TouchRightSide) {
				// Both panels are shown at 0.4 width. Their pivots of x 1 and x 0 shrink them
				// toward the right and left edges.
				currentTutorialStep = TutorialStep.CanTurnOnBothEngines;
				ToolCanvas.TutorialTouchPanel2.SetActive (true);
				ToolCanvas.TutorialTouchPanel.GetComponent<RectTransform> ().localScale = new Vector2 (0.4f, 1.0f);
				ToolCanvas.TutorialTouchPanel2.GetComponent<RectTransform> ().localScale = new Vector2 (0.4f, 1.0f);
				MessageText.Show (L.touchBothSidesTutorial);
			} else if (currentTutorialStep == TutorialStep.CanTurnOnBothEngines) {
				// The panels are hidden and the camera glides to a close-up of the landing site, 3
				// units above it. Update blocks thrust for this whole step.
				currentTutorialStep = TutorialStep.LandHereCameraClose;
				ToolCanvas.TutorialTouchPanel.SetActive (false);
				ToolCanvas.TutorialTouchPanel2.SetActive (false);
				MessageText.Show (L.landRocketHere);
				cameraPadding = new Vector3 (0, 3, 0);
				setCameraMovingToObject(LandingSite, cameraCloseUpSize);
			} else if (currentTutorialStep == TutorialStep.LandHereCameraClose) {
				// The camera glides back to the rocket at standard size, and the level timer
				// starts from here.
				currentTutorialStep = TutorialStep.LandHereCameraUsual;
				MessageText.Show (L.landRocketLandingPlatform);
				cameraPadding = camerPaddingForRocket;
				setCameraMovingToObject(rocket.engineBlockGameObject, cameraStandartSize);
				instance.Timer.StartTimer (true);	//timer is here only because there is no way that player could complete tutorial before camera is back
			} else if (currentTutorialStep == TutorialStep.LandHereCameraUsual) {
				CloseTutorial ();
			}
		}
	}

	/// <summary>
	/// Ends the tutorial and removes both touch panels and the message. Only the first panel is
	/// null-checked, since the two are always created together.
	/// </summary>
	public void CloseTutorial ()
	{
		isTutorial = false;
		// Destroy acts at the end of the frame. Clearing the references lets SetLevelAsTutorial
		// see at once that new panels are needed.
		if (ToolCanvas.TutorialTouchPanel != null) {
			Destroy (ToolCanvas.TutorialTouchPanel);
			ToolCanvas.TutorialTouchPanel = null;
			Destroy (ToolCanvas.TutorialTouchPanel2);
			ToolCanvas.TutorialTouchPanel2 = null;
		}
		MessageText.Hide ();
	}

	/// <summary>
	/// Replaces whatever is loaded with a new instance of the prefab and a fresh rocket at its
	/// spawn point. It points the camera at the rocket with the rocket padding. Awake uses it for
	/// the menu level, and LoadLevel(int,int,...) for play levels.
	/// </summary>
	public void LoadLevel (GameObject prefabOfLevel)
	{
		isLevelWon = false;
		// A countdown still running ends with the level it counted down for.
		if (blockyTimer != null) {
			// Destroy takes effect only at the end of the frame, so the countdown is also
			// deactivated to hide it immediately.
			blockyTimer.SetActive (false);
			Destroy (blockyTimer);
		}
		if (loadedLevel != null) {
			Destroy (loadedLevel.gameObject);
			loadedLevel = null;
		}

		// Both markers belonged to the level just destroyed, so only the references are cleared.
		if (RocketPosition != null) {
			RocketPosition = null;
		}
		if (rocket != null) {
			rocket.Destroy ();
			rocket = null;
		}

		if (LandingSite != null) {
			LandingSite = null;
		}

		// LevelPrefabScript on the prefab must provide RocketPosition and LandingSite.
		loadedLevel = Instantiate (prefabOfLevel);
		LevelPrefabScript lps = loadedLevel.GetComponent<LevelPrefabScript> ();
		RocketPosition = lps.RocketPosition;
		// The skin comes from global.rocketSkin; GetRocketPrefab throws for an unknown skin.
		rocket = Instantiate (GetRocketPrefab(global.rocketSkin), RocketPosition.transform.position, Quaternion.identity).GetComponent<RocketScript>();
		rocket.RocketStartPosition = RocketPosition.transform.position;
		LandingSite = lps.LandingSite;

		// The camera snaps straight onto the new rocket instead of gliding.
		cameraFocusObject = rocket.engineBlockGameObject;
		currentCameraState = CameraState.FocusOnObject;
		cameraPadding = camerPaddingForRocket;

		// Steam stays on outside the play screen and is switched off in play.
		if (currentScreen == ScreenType.PlayScreen) {
			rocket.steamParticleObject.SetActive (false);
			rocket.steamParticleObject2.SetActive (false);
		}
	}

	/// <summary>
	/// Maps each skin to its rocket prefab. Any value outside the three skins throws
	/// NotImplementedException.
	/// </summary>
	public GameObject GetRocketPrefab(RocketSkin rocketSkin){
		switch (rocketSkin) {
		case RocketSkin.UsualSkin:
			return prefabRocketUsual;
		case RocketSkin.CosmicSkin:
			return prefabRocketCosmic;
		case RocketSkin.TelekineticSkin:
			return prefabRocketTelekinetic;
		default:
			throw new System.NotImplementedException ("rocket type = " + rocketSkin);
		}
	}

	/// <summary>
	/// Swaps the rocket for one with the given skin at the current level's spawn point. It does not
	/// retarget the camera, so callers must reset cameraFocusObject themselves.
	/// </summary>
	public void RecreateRocket(RocketSkin rocketType = RocketSkin.UsualSkin) {
		if (rocket != null) {
			rocket.Destroy ();
			rocket = null;
		}
		// Needs RocketPosition from a loaded level.
		rocket = Instantiate (GetRocketPrefab(rocketType), RocketPosition.transform.position, Quaternion.identity).GetComponent<RocketScript>();
		rocket.RocketStartPosition = RocketPosition.transform.position;
	}

	/// <summary>
	/// Turns the current rocket into a display for the workshop. Steam goes off, the body is locked
	/// to vertical motion with no rotation, thrust power is zeroed, the animator is enabled and
	/// sound is lowered. Two frames later both thrusts are switched on.
	/// </summary>
	public void SetRocketForWorkshopScreen () {
		//do stuff for not typical play screen
		rocket.steamParticleObject.SetActive (false);
		rocket.steamParticleObject2.SetActive (false);
		Rigidbody2D rgb = rocket.RocketBody.GetComponent<Rigidbody2D> ();
		// Only FreezePositionX and FreezeRotation are set, so y stays free.
		rgb.constraints = 
			RigidbodyConstraints2D.FreezePositionX |
			RigidbodyConstraints2D.FreezeRotation;
		// Both thrust powers are zeroed before the coroutine turns both thrusts on.
		rocket.thrustPower = 0;
		rocket.thrustPowerHardcore = 0;
		rocket.GetComponent<Animator> ().enabled = true;
		StartCoroutine (EnableRocketThrustCoroutine (ScreenType.WorkshopScreen));
		rocket.audioSourceThrust.volume = 0.1f;
	}

	private IEnumerator EnableRocketThrustCoroutine(ScreenType screenType) {
		//for some reason if we enable fire just after we instantiating prefab, he will fall on the same place where he was before detroying. It maybe becasue of freezing constraints. animation also not yet initialised and rocket.fireAnimation.enabled = true; do nothing. that's why we wait for 2 frames
		yield return null;
		yield return null;
		// Thrust is turned on only if the player is still on the same screen and a rocket exists
		// after the two-frame wait.
		if(currentScreen == screenType && rocket != null){
			rocket.setLeftThrust (true);
			rocket.setRightThrust (true);
		}
	}

	/// <summary>
	/// Applies the portrait adjustment to currentLandscapeCameraSize.
	/// </summary>
	public float GetCameraSizeAccordingToDeviceOrientation ()
	{
		return GetCameraSizeAccordingToDeviceOrientation (currentLandscapeCameraSize);
	}
	/// <summary>
	/// Returns the landscape size unchanged when width is at least height. Otherwise it multiplies
	/// by the long side over the short side. For example, 1080×1920 gives a ratio of 1.777…, so
	/// size 5 becomes about 8.89.
	/// </summary>
	public float GetCameraSizeAccordingToDeviceOrientation (float landscapeCameraSize)
	{
		//when width < height we need to make camera a little bigger. so it will cover game area with its size
		float cameraSize = landscapeCameraSize;
		if (Screen.height > Screen.width) {
			float ratio = (float)Mathf.Max (Screen.width, Screen.height) / (float)Mathf.Min (Screen.width, Screen.height);
			cameraSize *= ratio;
		}
		return cameraSize;
	}

	/// <summary>
	/// Per-frame loop. It handles Escape, then play-screen thrust, the tutorial and retry input,
	/// then main-menu idle and start input. After that it runs the camera, parallax, sky scale and
	/// compass, unless the back-button branch returned early.
	/// </summary>
	void Update ()
	{
		// Escape quits from the main menu. Otherwise it acts as the back button when that button
		// is shown or the game is paused, and the rest of the frame is skipped.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (currentScreen == ScreenType.MainMenuScreen) {
				Application.Quit ();
			} else if (ToolCanvas.BackButton.isActiveAndEnabled || currentScreen == ScreenType.PlayPausedScreen) {
				ToolCanvas.BackButtonTouched ();
				return;
			}
		}
		// Thrust input counts only while the rocket is intact, the level is not won and no
		// countdown exists.
		if (currentScreen == ScreenType.PlayScreen) {
			// blockyTimer is Unity-null once the countdown object is destroyed, so the check
			// passes again after the countdown ends.
			if (!rocket.isRocketExploded && !isLevelWon && blockyTimer == null) {
				bool leftThrust = false;
				bool rightThrust = false;

				// All input this frame is ignored while the pointer is over the back button. The
				// check uses Input.mousePosition only.
				if (!IsPointerOverUIBackButtonObject (Input.mousePosition)) {

					// Each touch that is down, moving or held fires the thrust for its half of the
					// screen. Several touches can fire both thrusts.
					for (int i = 0; i < Input.touchCount; ++i) {
						if (Input.GetTouch (i).phase == TouchPhase.Began || Input.GetTouch (i).phase == TouchPhase.Moved || Input.GetTouch (i).phase == TouchPhase.Stationary) {
							// The halves split at Screen.width / 2 in integer division. For a
							// width of 1081 the split is 540, and a touch at x 540 counts as left.
							if (Input.GetTouch (i).position.x <= Screen.width / 2) {
								leftThrust = true;
							} else {
								rightThrust = true;
							}
						}
					}

					// The left mouse button uses the same half-screen split as touches.
					if ((Input.GetMouseButtonDown (0) || Input.GetMouseButton (0))) {
						if (Input.mousePosition.x <= Screen.width / 2) {
							leftThrust = true;
						} else {
							rightThrust = true;
						}
					}

					// A or Left Arrow fires left thrust, and D or Right Arrow fires right thrust,
					// on top of any touch or mouse input.
					if (Input.GetKeyDown (KeyCode.A) || Input.GetKey (KeyCode.A) || Input.GetKeyDown (KeyCode.LeftArrow) || Input.GetKey (KeyCode.LeftArrow)) {
						leftThrust = true;
					} 
					if (Input.GetKeyDown (KeyCode.D) || Input.GetKey (KeyCode.D) || Input.GetKeyDown (KeyCode.RightArrow) || Input.GetKey (KeyCode.RightArrow)) {
						rightThrust = true;
					}
				}
				// Step completion is judged on the raw screen sides before masking and inversion.
				// Thrust is then masked, so the rocket only moves when the current step allows.
				if (isTutorial) {
					bool completedStep = false;
					// TouchLeftSide and TouchRightSide need their side, CanTurnOnBothEngines needs
					// both at once, and LandHereCameraClose needs any thrust once the camera has
					// arrived.
					if (currentTutorialStep == TutorialStep.TouchLeftSide) {
						if (leftThrust) {
							completedStep = true;
						}
					} else if (currentTutorialStep == TutorialStep.TouchRightSide) {
						if (rightThrust) {
							completedStep = true;
						}
					} else if (currentTutorialStep == TutorialStep.CanTurnOnBothEngines) {
						if (rightThrust && leftThrust) {
							completedStep = true;
						}
					} else if (currentTutorialStep == TutorialStep.LandHereCameraClose) {
						if (currentCameraState == CameraState.FocusOnObject) {
							if (rightThrust || leftThrust) {
							completedStep = true;
							}
						}
					}

					// No thrust during the landing-site close-up or while the camera glides back.
					// Step 1 allows only left, step 2 only right, and step 3 none.
					if ((currentTutorialStep == TutorialStep.LandHereCameraClose) || (currentTutorialStep == TutorialStep.LandHereCameraUsual && currentCameraState == CameraState.MovingToObject)) {
						rightThrust = false;
						leftThrust = false;
					} else if (currentTutorialStep == TutorialStep.TouchLeftSide) {
						rightThrust = false;
					} else if (currentTutorialStep == TutorialStep.TouchRightSide) {
						leftThrust = false;
					} else if (currentTutorialStep == TutorialStep.CanTurnOnBothEngines) {
						rightThrust = false;
						leftThrust = false;
					}
						
					// At most one step advances per frame, because completedStep is evaluated
					// once.
					if(completedStep){
						SetNextTutorialStep ();
					}
						
				}
					
				// Inversion swaps the two thrusts after the tutorial logic, so the tutorial always
				// talks about screen sides.
				if (instance.global.controlsInverse) {
					bool switcher = leftThrust;
					leftThrust = rightThrust;
					rightThrust = switcher;
				}

				// Both thrusts are written every allowed frame, so releasing input turns them off.
				rocket.setLeftThrust (leftThrust);
				rocket.setRightThrust (rightThrust);

			} else if ((Input.anyKeyDown && !Input.GetMouseButtonDown (0) && !Input.GetMouseButtonDown (1) && !Input.GetMouseButtonDown (2)) || 
				(Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began && !IsPointerOverUIObject (Input.mousePosition)) || 
				(Input.GetMouseButtonDown ((0))&& !IsPointerOverUIObject (Input.mousePosition))) {
				// After a win, any qualifying press loads the next level. After an explosion it
				// restarts the same level. During a countdown with an intact rocket neither
				// applies, so the press does nothing. Mouse button presses count only through the
				// left-click-not-over-UI clause.
				if (isLevelWon) {
					LoadNextLevel (currentLevelPackId, currentLevelId);
				} else if (rocket.isRocketExploded && !isLevelWon) {
					// isRestart true skips the tutorial and shows the countdown instead.
					LoadLevel(currentLevelPackId, currentLevelId, false, true);
				}
			}
		}
		// On the main menu: after 5 idle seconds with the title hidden, the title fades in and the
		// buttons fade out. A press then either starts play or brings the buttons back.
		if (currentScreen == ScreenType.MainMenuScreen) {
			//if have this screen is opened more than 5 sec, do method that will hide ui and show game title
			if (!lcTitleMeshScript.gameObject.activeSelf && globalLoaded && ToolCanvas.SettingsButton.gameObject.activeSelf && !Input.GetMouseButton (0) && Input.touchCount == 0) {
				// Idle time builds only while settings are loaded, the settings button is visible
				// and nothing is pressed or touched. It resets only when a press hides the title
				// again.
				gameTitleHiddenTime += Time.deltaTime;
				if (gameTitleHiddenTime >= 5.0f) {
					lcTitleMeshScript.Show (new Color (1, 1, 1, 0), new Color (1, 1, 1, 1), 2.0f, 1);
					StartCoroutine ("FadeOutMainMenuUI");
				}
			}

			// Space, Return, keypad Enter or a left click start play, unless F8 or F9 was pressed
			// in the same frame. A new first touch also counts.
			if (globalLoaded) {
				if (((Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.KeypadEnter) || Input.GetMouseButtonDown (0))
				    && (!Input.GetKeyDown (KeyCode.F8) && !Input.GetKeyDown (KeyCode.F9))) || (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began)) {
					// With the title hidden, a press that isn't over UI acts like the play button.
					if (!lcTitleMeshScript.gameObject.activeSelf) {
						if (!IsPointerOverUIObject (Input.mousePosition)) {
							ToolCanvas.PlayButtonTouched ();
						}
					} else {
						// With the title shown, a press hides it, stops the fade started by name
						// and restores the buttons and message at full alpha.
						lcTitleMeshScript.Hide ();
						gameTitleHiddenTime = 0f;
						StopCoroutine ("FadeOutMainMenuUI");
						ToolCanvas.AboutButton.gameObject.SetActive (true);
						ToolCanvas.SettingsButton.gameObject.SetActive (true);
						if(MessageText.IsActive ()) {
							MessageText.selfObj.SetActive (true);
						}
						ToolCanvas.AboutButton.GetComponent<CanvasGroup> ().alpha = 1;
						ToolCanvas.SettingsButton.GetComponent<CanvasGroup> ().alpha = 1;
						ToolCanvas.WorkshopButton.GetComponent<CanvasGroup> ().alpha = 1;
						MessageText.selfObj.GetComponent<CanvasGroup> ().alpha = 1;
					}
				}
			}
		}

		// The camera is placed before the backgrounds because the parallax below reads the
		// position it just got.
		UpdateCamera ();

		// Parallax: each deeper plane divides the clamped camera offset by a ratio 1.5 times
		// larger, so it moves less. Plane 4 ends up with 30.375 and 84.375.
		float pixToWorldRatioX = 9;
		// Ratios for planes 1 to 4 are 9, 13.5, 20.25 and 30.375 on X, and 25, 37.5, 56.25 and
		// 84.375 on Y.
		float pixToWorldRatioY = 25;

		float pixToWorldBckg2RatioX = pixToWorldRatioX * 1.5f;
		float pixToWorldBckg2RatioY = pixToWorldRatioY * 1.5f;

		float pixToWorldBckg3RatioX = pixToWorldBckg2RatioX * 1.5f;
		float pixToWorldBckg3RatioY = pixToWorldBckg2RatioY * 1.5f;

		float pixToWorldBckg4RatioX = pixToWorldBckg3RatioX * 1.5f;
		float pixToWorldBckg4RatioY = pixToWorldBckg3RatioY * 1.5f;

		float multiplier1 = 17f;
		float multiplier2 = 6.5f;

		// Clamp borders: 17×9 = 153 on X and 6.5×25 = 162.5 on Y.
		float borderX = multiplier1 * pixToWorldRatioX;
		float borderY = multiplier2 * pixToWorldRatioY;

		// Past the border the offset eases on by a tenth of the overshoot, capped at border + 22.5
		// on X. For example, camera x 200 gives 153 + 4.7 = 157.7.
		float backXClamp = Mathf.Clamp (transform.position.x, -borderX, borderX);
		// Mathf.Abs makes the easing symmetric for both sides of zero.
		if (Mathf.Abs (transform.position.x) > borderX) {
			backXClamp = Mathf.Clamp (backXClamp + (transform.position.x - backXClamp) / 10, -(borderX + 2.5f * pixToWorldRatioX), (borderX + 2.5f * pixToWorldRatioX));
		}

		float backYClamp = Mathf.Clamp (transform.position.y, -borderY, borderY);
		if (Mathf.Abs (transform.position.y) > borderY) {
			backYClamp = Mathf.Clamp (backYClamp + (transform.position.y - backYClamp) / 10, -(borderY + 1f * pixToWorldRatioY), (borderY + 1f * pixToWorldRatioY));
		}
		// Plane 1 shifts by the clamped offset over its ratio. At camera x 200 that is 200 −
		// 157.7/9 ≈ 182.48. Deeper planes shift less, so they stay nearer the camera's view.
		backgroundPlane1.transform.position = new Vector3 (transform.position.x - backXClamp / pixToWorldRatioX, transform.position.y - backYClamp / pixToWorldRatioY, backgroundPlane1.transform.position.z);
		backgroundPlane2.transform.position = new Vector3 (transform.position.x - backXClamp / pixToWorldBckg2RatioX, transform.position.y - backYClamp / pixToWorldBckg2RatioY, backgroundPlane2.transform.position.z);
		backgroundPlane3.transform.position = new Vector3 (transform.position.x - backXClamp / pixToWorldBckg3RatioX, transform.position.y - backYClamp / pixToWorldBckg3RatioY, backgroundPlane3.transform.position.z);
		// The sky is scaled to fill the view: 2·size tall and 2·size·aspect wide. For example,
		// size 5 on 16:9 gives 17.78 × 10.
		skyObject.transform.localScale = new Vector3 ((cam.orthographicSize * 2) * ((float)Screen.width / (float)Screen.height), (cam.orthographicSize * 2), 1);
		backgroundPlane4.transform.position = new Vector3 (transform.position.x - backXClamp / pixToWorldBckg4RatioX, transform.position.y - backYClamp / pixToWorldBckg4RatioY, backgroundPlane4.transform.position.z);
		// Plane 5 follows the camera exactly and keeps its own z.
		backgroundPlane5.transform.position = new Vector3 (transform.position.x, transform.position.y, backgroundPlane5.transform.position.z);

		//compass drawing
		if (global.showCompass && !rocket.isRocketExploded && LandingSite != null && rocket.compassArrow != null && rocket.compassArrowRenderer != null) {
			// The compass is shown when enabled in settings, with an intact rocket, a landing site
			// and both arrow parts. The arrow sits 11.9 units from the rocket along the line to
			// the landing site, and the distance label 9.9 units.
			rocket.compassArrow.SetActive (true);

			// The ray runs from the rocket body toward the landing site. Its direction sets the
			// arrow's angle from the horizontal axis.
			Ray2D ray = new Ray2D (rocket.RocketBody.transform.position, LandingSite.transform.position - rocket.RocketBody.transform.position);
			// Distance from the rocket to the arrow along the ray. The label sits 2 units closer,
			// and the fade-in starts at this distance.
			float initialDistance = 11.900001f;
			float angleBetweenHorizontalAxisAndRay = Mathf.Atan2 (ray.direction.y, ray.direction.x) * Mathf.Rad2Deg;
			rocket.compassArrow.transform.position = ray.GetPoint (initialDistance);
			rocket.compassArrow.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, angleBetweenHorizontalAxisAndRay));
				
			CompassText.gameObject.SetActive (true);
			// CompassText lives on the world-space canvas, which is why LoadLevel keeps it when
			// clearing that canvas.
			CompassText.transform.position = ray.GetPoint (initialDistance - 2);
			float distance = ((Vector2)LandingSite.transform.position - (Vector2)rocket.RocketBody.transform.position).magnitude;

			// The label shows the 2D distance truncated to a whole number. For example, 35.9 shows
			// as 35.
			CompassText.text = ((int)distance).ToString ();
			const int maxDistToShowCompass = 60;
			// Alpha rises linearly from 0 at 11.9 units to 1 at 60 units. For example, 35.95 units
			// gives 0.5. Closer than 11.9 the compass is invisible.
			float colorAngle = Mathf.Clamp((distance - initialDistance)/(maxDistToShowCompass - initialDistance), 0, 1);

			Color fullColor = new Color(255/255f, 112/255f, 64/255f);
			// Past 70 units the color lerps from orange toward blue and is fully blue at 270. For
			// example, 170 units is halfway.
			const int blueStartDistance = maxDistToShowCompass + 10; const int blueFinishDistance = blueStartDistance + 200;
			if (distance > blueStartDistance) {
				Color blueColor = Color.blue;
				fullColor = Color.Lerp (fullColor, blueColor, (distance - blueStartDistance)/(blueFinishDistance - blueStartDistance));
			}

			// The possibly blue-shifted color is combined with the distance-based alpha and used
			// for both arrow and label.
			Color yellowColor = new Color (fullColor.r, fullColor.g, fullColor.b, colorAngle);

			rocket.compassArrowRenderer.color = yellowColor;
			CompassText.color = yellowColor;
		} else if (rocket.compassArrow != null) {
			rocket.compassArrow.SetActive (false);
			CompassText.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Distance label on the world-space canvas. Update positions and colors it every frame while
	/// the compass is shown.
	/// </summary>
	public Text CompassText;

	/// <summary>
	/// Fades the about, settings and workshop buttons and the message from alpha 1 to 0 over one
	/// second of scaled time. It then deactivates the about and settings buttons, and the message
	/// if shown. The workshop button stays active at alpha 0. It is started and stopped by name,
	/// which StopCoroutine(string) needs in order to find it.
	/// </summary>
	private IEnumerator FadeOutMainMenuUI() {
		var aboutButtonCG = ToolCanvas.AboutButton.GetComponent<CanvasGroup> ();
		var settingsButtonCG = ToolCanvas.SettingsButton.GetComponent<CanvasGroup> ();
		var workshopButtonCG = ToolCanvas.WorkshopButton.GetComponent<CanvasGroup> ();
		var messageTextCG = MessageText.selfObj.GetComponent<CanvasGroup> ();
		float startAlpha = 1.0f;
		float endAlpha = 0;
		float duration = 1;
		float elapsed = 0.0f;
		// Time.deltaTime is scaled time, so the fade stalls while timeScale is 0.
		while (elapsed < duration) {
			elapsed += Time.deltaTime;
			float normalisedTime = Mathf.Clamp (elapsed / duration, 0.0f, 1.0f);
			aboutButtonCG.alpha = Mathf.Lerp (startAlpha, endAlpha, normalisedTime);
			settingsButtonCG.alpha = Mathf.Lerp (startAlpha, endAlpha, normalisedTime);
			workshopButtonCG.alpha = Mathf.Lerp (startAlpha, endAlpha, normalisedTime);
			messageTextCG.alpha = Mathf.Lerp (startAlpha, endAlpha, normalisedTime);
			yield return null;
		}
		// Deactivation happens only when the full second has run. Update's StopCoroutine before
		// that leaves the buttons active, at whatever partial alpha Update then resets to 1.
		ToolCanvas.AboutButton.gameObject.SetActive (false);
		ToolCanvas.SettingsButton.gameObject.SetActive (false);
		if (MessageText.IsActive ()) {
			MessageText.selfObj.SetActive (false);
		}
	}

	/// <summary>
	/// True when any EventSystem raycaster hits something at the point.
	/// </summary>
	private bool IsPointerOverUIObject(Vector2 point) {
		PointerEventData eventDataCurrentPosition = new PointerEventData (UnityEngine.EventSystems.EventSystem.current);
		eventDataCurrentPosition.position = point;
		List<RaycastResult> results = new List<RaycastResult> ();
		UnityEngine.EventSystems.EventSystem.current.RaycastAll (eventDataCurrentPosition, results);
		return results.Count > 0;
	}

	/// <summary>
	/// True only if the back button's own object is among the raycast hits. A hit on any other
	/// object, including one of its children, does not count.
	/// </summary>
	private bool IsPointerOverUIBackButtonObject(Vector2 point) {
		PointerEventData eventDataCurrentPosition = new PointerEventData (UnityEngine.EventSystems.EventSystem.current);
		eventDataCurrentPosition.position = point;
		List<RaycastResult> results = new List<RaycastResult> ();
		UnityEngine.EventSystems.EventSystem.current.RaycastAll (eventDataCurrentPosition, results);
		if (results.Count <= 0) {
			return false;
		}
		// The loop checks each hit; an empty list already returned false above.
		foreach (var result in results) {
			if (result.gameObject == ToolCanvas.BackButton.gameObject) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Places the camera for this frame. FocusOnObject pins it to the focus object with padding, z
	/// offset and any shake, while MovingToObject glides. Either way the bottom edge is then kept
	/// above the clouds floor.
	/// </summary>
	public void UpdateCamera ()
	{
		// Size is recomputed every frame here, so a screen rotation takes effect on the next
		// frame.
		if (currentCameraState == CameraState.FocusOnObject) {
			cam.orthographicSize = GetCameraSizeAccordingToDeviceOrientation();
			cam.transform.position = cameraFocusObject.transform.position + new Vector3 (0, 0, cameraZPosition) + cameraPadding + (isCameraShaking ? Shake() : Vector3.zero);
		} else if (currentCameraState == CameraState.MovingToObject) {
			UpdateCameraMovingToObject ();
			
		}
		// Pushes the camera up so its bottom edge stays at or above the floor. For example, floor
		// −20, size 8 and y −15 put the bottom at −23, so y becomes −12.
		if (cam.transform.position.y - cam.orthographicSize < cloudsBottomInitialPos.y) {
			cam.transform.position = new Vector3 (cam.transform.position.x, cloudsBottomInitialPos.y + cam.orthographicSize, cam.transform.position.z);
		}
	}

	/// <summary>
	/// Moves the camera a fixed world distance toward the target each frame and lerps the size by
	/// the same fraction, so both arrive together. Within 0.01 units it snaps to the target size
	/// and switches to FocusOnObject.
	/// </summary>
	public void UpdateCameraMovingToObject() {
		if (currentCameraState == CameraState.MovingToObject) {
			// The target is raised with the target size, so the camera does not aim below the
			// floor and then get pushed back.
			Vector3 focusPosition = cameraFocusObject.transform.position + cameraPadding;
			if (focusPosition.y - GetCameraSizeAccordingToDeviceOrientation(cameraFocusSize) < cloudsBottomInitialPos.y) {
				focusPosition = new Vector3 (focusPosition.x, cloudsBottomInitialPos.y + GetCameraSizeAccordingToDeviceOrientation(cameraFocusSize), focusPosition.z);
			}

			// Vector2.Distance compares only x and y, so z does not delay arrival.
			float dist = Vector2.Distance(cam.transform.position, focusPosition);
			const float minDist = 0.01f;
				 
			if(dist > minDist) {
				// The fraction speed·dt/dist moves a fixed distance. For example, speed 20, dt
				// 0.02 and dist 10 give 0.04, a 0.4-unit step. Lerp clamps fractions above 1, so
				// the camera cannot overshoot.
				float delta = cameraSpeed * Time.deltaTime/dist;
				// The Vector2 lerp drops z, and cameraZPosition is added back as the camera's
				// absolute z.
				cam.transform.position = (Vector3)Vector2.Lerp (cam.transform.position, focusPosition, delta) + new Vector3(0,0,cameraZPosition);
				currentLandscapeCameraSize = Mathf.Lerp (currentLandscapeCameraSize, cameraFocusSize, delta);
				cam.orthographicSize = GetCameraSizeAccordingToDeviceOrientation();
			} else {
				// Arrival ends the glide. From the next frame UpdateCamera pins the camera in
				// FocusOnObject mode.
				currentCameraState = CameraState.FocusOnObject;
				currentLandscapeCameraSize = cameraFocusSize;
				cam.orthographicSize = GetCameraSizeAccordingToDeviceOrientation();
			}
		}
	}

	/// <summary>
	/// Starts a glide to focusObject at the given landscape size and speed. cameraPadding is not
	/// changed here, so callers set it first.
	/// </summary>
	public void setCameraMovingToObject(GameObject focusObject, float camFocusSize, float cameraSpeed) {
		cameraFocusObject = focusObject;
		cameraFocusSize = camFocusSize;
		currentCameraState = CameraState.MovingToObject;
		this.cameraSpeed = cameraSpeed;
	}

	/// <summary>
	/// Uses cameraDefaultSpeed.
	/// </summary>
	public void setCameraMovingToObject(GameObject focusObject, float camFocusSize) {
		setCameraMovingToObject (focusObject, camFocusSize, cameraDefaultSpeed);
	}

	/// <summary>
	/// Restarts the shake from zero even if one is running, with a new random start on the noise.
	/// </summary>
	public void StartShake() {
		isCameraShaking = true;
		shakeElapsed = 0;
		shakeRandomStart = Random.Range (-1000.0f, 1000f);
	}

	/// <summary>
	/// Returns this frame's shake offset and advances shake time. UpdateCamera calls it only in
	/// FocusOnObject mode, so shake time stands still during glides. Once the duration has passed
	/// it returns zero and ends the shake.
	/// </summary>
	private Vector3 Shake() {
		float offsetX = 0, offsetY = 0;
		// Time advances only inside the call, so each call uses this frame's deltaTime once.
		if (shakeElapsed < shakeDuration) {
			shakeElapsed += Time.deltaTime;
			float timeRatio = shakeElapsed / shakeDuration;

			// For example, timeRatio 0.25 gives damping 1, 0.75 gives 0.5, and 1 gives 0.
			float fadeDamping = 1f - Mathf.Clamp((timeRatio * 2f - 1f), 0f, 1f); //starts fading only after half of time

			//  we get noise, circle it to get position in min -1, max 1.
			float random = shakeRandomStart + shakeSpeed * timeRatio;
			// X and Y sample the noise along different axes with the same value, so the two
			// offsets move independently.
			offsetX = (Util.Noise.GetNoise(random, 0.0d, 0.0d) * 2.0f - 1.0f);
			offsetY = (Util.Noise.GetNoise(0.0d, random, 0.0d) * 2.0f - 1.0f);

			offsetX *= shakeMagnitude * fadeDamping;
			offsetY *= shakeMagnitude * fadeDamping;

		}

		// Checked after advancing, so the frame that reaches the duration still returns an offset
		// and then ends the shake.
		if(shakeElapsed >= shakeDuration) {
			isCameraShaking = false;
		}

		return new Vector3 (offsetX, offsetY);
	}

	/// <summary>
	/// Enables or disables the blur effect. While blurred, background updating stops and the active
	/// sun's clouds and every bottom-cloud particle system are paused. They play again when blur is
	/// turned off.
	/// </summary>
	private void setBlurActivated(bool enabled) {
		blurOptimized.enabled = enabled;

		//turning off background animation for background intro screen
		updateBackground = !enabled;
		// Only the active background's clouds are touched; sunScript must have been set by
		// SetBackground.
		foreach (var cloudFront in sunScript.cloudsList) {
			if (enabled) {
				cloudFront.Pause ();
			} else {
				cloudFront.Play ();
			}
		}
		// Each child of CloudsBottomTiling must carry a ParticleSystem.
		for (int i = 0; i < CloudsBottomTiling.transform.childCount; i++) {
			var cloudBottom = CloudsBottomTiling.transform.GetChild (i).GetComponent<ParticleSystem> ();
			if (enabled) {
				cloudBottom.Pause ();
			} else {
				cloudBottom.Play ();
			}
		}
	}

	/// <summary>
	/// Instant switch from size 0 to blurSizeDefault, or from blurSizeDefault to 0, with no delay
	/// or transition.
	/// </summary>
	public void setBlur(bool enabled) {
		float startBlurSize = 0;
		float finalBlurSize = blurSizeDefault;
		if (!enabled) {
			startBlurSize = blurSizeDefault;
			finalBlurSize = 0;
		}
		setBlur (enabled, startBlurSize, finalBlurSize, 0, 0);
	}

	/// <summary>
	/// Runs as a coroutine on this object.
	/// </summary>
	public void setBlur(bool enabled, float startBlurSize, float finalBlurSize, float transitionTime, float delay) {
		StartCoroutine(setBlurCoroutine(enabled, startBlurSize, finalBlurSize, transitionTime, delay));
	}

	/// <summary>
	/// Waits delay seconds, then lerps blurSize from start to final over transitionTime, using real
	/// time so it still runs while timeScale is 0. Blur is enabled before the change when turning
	/// on, and disabled after it when turning off, so the effect stays visible while it fades.
	/// </summary>
	private IEnumerator setBlurCoroutine(bool active, float startBlurSize, float finalBlurSize, float transitionTime, float delay) {

		//without this sometimes weird glitch happends. On the frame, where blur is activated, background suddenly appears during delay period.
		if (delay > 0 || transitionTime > 0) {
			// Skipped for instant calls, so setBlur(bool) takes effect in the same frame.
			yield return null;
		}

		// elapsed keeps counting from startTime through both loops. For example, delay 0.5 with
		// transition 1 lerps over elapsed 0.5 to 1.5.
		float elapsed = 0.0f;
		// realtimeSinceStartup ignores timeScale, unlike Time.deltaTime.
		float startTime = Time.realtimeSinceStartup;
		while (elapsed < delay) {
			elapsed = Time.realtimeSinceStartup - startTime;
			yield return null;
		}
		// Turning on happens before the starting size is applied, so the first blurred frame
		// already uses startBlurSize.
		if (active) {
			instance.setBlurActivated(true);
		}
		// Applied before the loop so the transition starts exactly at startBlurSize.
		blurOptimized.blurSize = startBlurSize;
		// If transitionTime is 0 this loop is skipped, and the final size is set at once below.
		while (elapsed - delay < transitionTime) {
			elapsed = Time.realtimeSinceStartup - startTime;
			blurOptimized.blurSize = Mathf.Lerp (startBlurSize, finalBlurSize, (elapsed - delay) / transitionTime);
			yield return null;
		}
		// The final size is set exactly, whatever the last lerp fraction was.
		blurOptimized.blurSize = finalBlurSize;
		// Turning off comes last, so the blur stays enabled until its size reaches the end value.
		if (!active) {
			instance.setBlurActivated(false);
		}
	}

	/// <summary>
	/// Takes a list index, not a pack id. It reports whether the last level of that pack has a
	/// recorded time, in the hardcore or normal table depending on the current mode.
	/// </summary>
	public bool checkIfLastLevelInLevelPackIsCompleted (int levelPackNumber)
	{
		// TryGetValue writes 0 to the out value on a miss, so a missing key reads as not
		// completed.
		float timeToFinishLevel = -1;
		var dict = instance.global.bestTimesLevels;
		if (instance.global.hardcore) {
			dict = instance.global.bestTimesLevelsHardcore;
		}
		// The key is built from the pack's id and the id of the level at the end of its list.
		dict.TryGetValue(instance.getResourceLabyrinthLevelName (instance.levelPacksList [levelPackNumber].id, instance.levelPacksList [levelPackNumber].levelsList[instance.levelPacksList [levelPackNumber].levelsList.Count - 1].id), out timeToFinishLevel);
		return timeToFinishLevel > 0;
	}

	/// <summary>
	/// Same as above but always reads the normal table, whatever the current mode.
	/// </summary>
	public bool checkIfLastLevelInLevelPackIsCompletedOnNormal (int levelPackNumber)
	{
		float timeToFinishLevel = -1;
		var dict = instance.global.bestTimesLevels;
		dict.TryGetValue(instance.getResourceLabyrinthLevelName (instance.levelPacksList [levelPackNumber].id, instance.levelPacksList [levelPackNumber].levelsList[instance.levelPacksList [levelPackNumber].levelsList.Count - 1].id), out timeToFinishLevel);
		return timeToFinishLevel > 0;
	}

	/// <summary>
	/// Counts the levels of the pack at this list index that have a positive time in the current
	/// mode's table.
	/// </summary>
	public int getNumberOfCompletedLevelsInLevelPack (int levelPackNumber)
	{
		int totalCount = 0;
		foreach (Level level in instance.levelPacksList[levelPackNumber].levelsList) {
			float timeToFinishLevel = -1;
			var dict = instance.global.bestTimesLevels;
			if (instance.global.hardcore) {
				dict = instance.global.bestTimesLevelsHardcore;
			}
			dict.TryGetValue (instance.getResourceLabyrinthLevelName (instance.levelPacksList [levelPackNumber].id, level.id), out timeToFinishLevel);
			if (timeToFinishLevel > 0) {
				totalCount++;
			}
		}
		return totalCount;
	}

	/// <summary>
	/// Whether the final level of the final pack has a recorded time. The hardcore parameter, not
	/// the current mode, picks the table.
	/// </summary>
	public bool checkLastLevelInLastChapterCompleted (bool hardcore)
	{
		var dict = instance.global.bestTimesLevels;
		if (hardcore) {
			dict = instance.global.bestTimesLevelsHardcore;
		}
		// The last level in list order of the last pack in list order.
		Level level = instance.levelPacksList [instance.levelPacksList.Count - 1].levelsList[instance.levelPacksList [instance.levelPacksList.Count - 1].levelsList.Count - 1];
		float timeToFinishLevel = -1;
		dict.TryGetValue(instance.getResourceLabyrinthLevelName (instance.levelPacksList [instance.levelPacksList.Count - 1].id, level.id), out timeToFinishLevel);
		if (timeToFinishLevel > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Best time for the level in the current mode's table, or −1 when none is stored.
	/// </summary>
	public float getBestLevelTime (int levelPackId, int levelId)
	{
		float bestTime;
		var levelsDictionary = instance.global.bestTimesLevels;
		if (instance.global.hardcore) {
			levelsDictionary = instance.global.bestTimesLevelsHardcore;
		}
		// Keys come from getResourceLabyrinthLevelName, for example (2, 5) gives "02-05".
		if (levelsDictionary.TryGetValue (getResourceLabyrinthLevelName (levelPackId, levelId), out bestTime)) {
			return bestTime;
		} else {
			return -1;
		}
	}

	/// <summary>
	/// Records a finishing time in the current mode's table. A first recording adds it, saves, logs
	/// a win event with the stored fail count, and returns false. Later calls replace it and return
	/// true only when the time is lower or the stored one is not positive. A time of 0 is rejected.
	/// </summary>
	public bool setBestLevelTime (int levelPackId, int levelId, float time)
	{
		// A time of exactly 0 is logged and ignored. Negative times are not checked.
		if (time == 0) {
			Debug.Log ("time == 0 - this should not happen");
			return false;
		}
		float bestTime;
		var levelsDictionary = instance.global.bestTimesLevels;
		var levelsDictionaryFailedCount = instance.global.failedCountLevels;
		if (instance.global.hardcore) {
			levelsDictionary = instance.global.bestTimesLevelsHardcore;
			levelsDictionaryFailedCount = instance.global.failedCountLevelsHardcore;
		}
		// Lookup key and the keys written below share the "PP-LL" format, so they refer to the
		// same entry.
		bool resultOfFind = levelsDictionary.TryGetValue (getResourceLabyrinthLevelName (levelPackId, levelId), out bestTime);

		// The first win on a level always returns false, even though it is stored.
		if (!resultOfFind) {
			//no best time => add a new time
			levelsDictionary.Add (levelPackId.ToString ("00") + "-" + levelId.ToString ("00"), time);
			// The save happens before the analytics call, so the time is written even if logging
			// fails.
			Global.Save (global, true);
			int result;
			levelsDictionaryFailedCount.TryGetValue (getResourceLabyrinthLevelName (levelPackId, levelId), out result);
			// result is 0 when no fail count was stored, so a first-try win logs "0".
			instance.gaLogEvent ("Won(Level:FailCount)", getResourceLabyrinthLevelName (levelPackId, levelId), result.ToString (), 1);
			return false;
		}

		// For example, stored 42.5 and new 40.1 replace the record and return true. A new 45
		// changes nothing and returns false without saving.
		if (resultOfFind) {
			//when there is some time we need to change it, but not sure if new time is really better
			if (time < bestTime || bestTime <= 0) {
				//yep, new time is better, we'll change it
				levelsDictionary [levelPackId.ToString ("00") + "-" + levelId.ToString ("00")] = time;
				Global.Save (global, true);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds one to the level's fail count in the current mode's table and saves. It logs a loss
	/// event with the new count.
	/// </summary>
	public void addFailCountLevel (int levelPackId, int levelId)
	{
		int currentCount;
		var levelsDictionaryFailedCount = instance.global.failedCountLevels;
		if (instance.global.hardcore) {
			levelsDictionaryFailedCount = instance.global.failedCountLevelsHardcore;
		}
		// On a miss TryGetValue gives 0, so the first failure is stored as 1.
		bool resultOfFind = levelsDictionaryFailedCount.TryGetValue (getResourceLabyrinthLevelName (levelPackId, levelId), out currentCount);

		// The count is raised before logging, so the event reports the total including this
		// failure.
		currentCount++;
		instance.gaLogEvent ("Lost(Level:FailCount)", getResourceLabyrinthLevelName (levelPackId, levelId), currentCount.ToString (), 1);
		if (!resultOfFind) {
			levelsDictionaryFailedCount.Add (levelPackId.ToString ("00") + "-" + levelId.ToString ("00"), currentCount);
			Global.Save (global, true);
		} else if (resultOfFind) {
			levelsDictionaryFailedCount [levelPackId.ToString ("00") + "-" + levelId.ToString ("00")] = currentCount;
			Global.Save (global, true);
		}

	}

	/// <summary>
	/// Builds the "PP-LL" key used by every progress table and the unlock list. Ids are zero-padded
	/// to two digits: (1, 5) gives "01-05" and (2, 15) gives "02-15". Ids of 100 or more print
	/// three digits.
	/// </summary>
	public string getResourceLabyrinthLevelName (int levelPackId, int levelId)
	{
		return levelPackId.ToString ("00") + "-" + levelId.ToString ("00");
	}

	/// <summary>
	/// Parses the pack part of a key, for example "02-15" gives 2. int.Parse throws on a
	/// non-numeric part.
	/// </summary>
	public int getResourceLevelPackId(string levelName) {
		char delimiter = '-';
		string[] substrings = levelName.Split(delimiter);
		return int.Parse (substrings[0]);
	}

	/// <summary>
	/// Parses the level part of a key, for example "02-15" gives 15. A key without '-' throws,
	/// since there is no second part.
	/// </summary>
	public int getResourceLevelId(string levelName) {
		char delimiter = '-';
		string[] substrings = levelName.Split(delimiter);
		return int.Parse (substrings[1]);
	}

	/// <summary>
	/// Uppercases only the first character. For example, "touch" becomes "Touch". A one-character
	/// string is uppercased whole, and null comes back as null.
	/// </summary>
	public static string FirstLetterToUpper(string str)
	{
		if (str == null)
			return null;

		// char.ToUpper uses the current culture.
		if (str.Length > 1)
			return char.ToUpper(str[0]) + str.Substring(1);

		return str.ToUpper();
	}

	/// <summary>
	/// Uppercases the first character and each character after a non-letter. For example, "rock-n
	/// roll 3d" becomes "Rock-N Roll 3D". A null string throws at str.Length.
	/// </summary>
	public static string FirstLetterOfEachToUpper(string str){
		var sb = new StringBuilder (str.Length);
		var nextIsUp = true;
		foreach (var c in str) {
			sb.Append (nextIsUp ? char.ToUpper (c) : c);
			// Digits, spaces and punctuation all count as non-letters, so the character after any
			// of them is uppercased.
			nextIsUp = !char.IsLetter (c);
		}
		return sb.ToString ();
	}

	/// <summary>
	/// Title on the main menu. Update shows it after 5 idle seconds and hides it on the next press.
	/// Its active state decides which of those two a press does.
	/// </summary>
	public LCTitleMeshScript lcTitleMeshScript;

	public Material PlatformAmbientImitationMaterial;

	/// <summary>
	/// Seconds of main-menu idle counted by Update. It is reset only when a press hides the title.
	/// </summary>
	private float gameTitleHiddenTime = 0;

	/// <summary>
	/// Countdown prefab instantiated by LoadLevel(int,int,...). Its TimerBlockyNumbers component
	/// runs StartTimer321.
	/// </summary>
	public GameObject BlockyNumbersTimerPrefab;
	/// <summary>
	/// Current countdown instance. Update withholds thrust while it is non-null, and
	/// LoadLevel(GameObject) deactivates and destroys it.
	/// </summary>
	private GameObject blockyTimer;

}
