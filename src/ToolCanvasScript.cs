using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lives on the UI canvas and runs the menus and screens: main menu, chapter and level lists,
/// settings, about, workshop, pause, the in-game unlock panel, the rate dialog, the hardcore
/// switch and the failed-settings panel. The canvas object also holds a Canvas.
/// </summary>
public class ToolCanvasScript : MonoBehaviour
{
	public enum BackButtonMode
	{
		BackButton,
		PauseButton
	}

	// Scene buttons on this canvas. Their onClick calls, set in the scene: PlayButton ->
	// PlayButtonTouched, SettingsButton -> SettingsButtonTouched, AboutButton ->
	// AboutButtonTouched, WorkshopButton -> WorkshopButtonTouched, BackButton ->
	// BackButtonTouched, HardcoreButton -> HardcoreButtonTouched. Settings, About and Workshop
	// each need a CanvasGroup (GameController fades them). BackButton and HardcoreButton start
	// inactive; HardcoreButton has a child Text for its on/off label.
	[Header("Buttons")]
	public Button PlayButton;
	public Button SettingsButton;
	public Button AboutButton;
	public Button WorkshopButton;
	public Button BackButton;
	public Button HardcoreButton;

	[Tooltip("Distance of the pause button from the screen corner global.pausePosition names")]
	public float pauseButtonMargin = 20f;

	// Prefabs. Panels with a script of their own are wired here in code; the others name their
	// children and their buttons call this script's handlers (set on the prefab):
	// Names are of direct children of the prefab's root.
	// prefabToolFailedLoadSettings - no script; children "FailedLoadSettingsText" (Text),
	//   "TryAgainButton" (-> TryAgainButtonTouched) and "CreateNewSettingsButton"
	//   (-> CreateNewSettingsButtonTouched), each button with a child Text.
	// prefabTutorialTouchPanel - a plain panel with a RectTransform (GameController drives it).
	// prefabLevelsPanel - LevelsPanelScript (maskRT, gridWithItems: the list items' parent).
	// prefabLevelPackListItem - LevelPackListItemScript (text1, text2).
	// prefabLevelListItem - LevelListItemScript with Button, LayoutElement, RectTransform, Image
	//   and its UnlockLevelPanelPrefab; maskRT and canvas are set here.
	// prefabSettingsPanel - SettingsPanelScript.
	// prefabAboutPanel - no script; children "CreatedText", "WithHelpOfText", "MoreOurGamesText".
	// prefabWorkshopPanel - WorkshopPanelScript.
	// prefabPausePanel - no script; children "ResumeButton" (-> ResumeButtonTouched),
	//   "RestartButton" (-> RestartButtonTouched), "MenuButton" (-> MenuButtonTouched), each with
	//   a child Text.
	// prefabUnlockLevelPanelInGame - UnlockLevelPanelInGameScript.
	// prefabRateGamePanel - RateGamePanelScript (RateGameButton, CancelButton wired here).
	// prefabHardcoreModeDescriptionPanel - HardcoreModeDescriptionPanelScript (okButton wired here).
	[Header("Prefabs")]
	public GameObject prefabToolFailedLoadSettings;
	public GameObject prefabTutorialTouchPanel;
	public LevelsPanelScript prefabLevelsPanel;
	public LevelPackListItemScript prefabLevelPackListItem;
	public LevelListItemScript prefabLevelListItem;
	public SettingsPanelScript prefabSettingsPanel;
	public GameObject prefabAboutPanel;
	public WorkshopPanelScript prefabWorkshopPanel;
	public GameObject prefabPausePanel;
	public UnlockLevelPanelInGameScript prefabUnlockLevelPanelInGame;
	public RateGamePanelScript prefabRateGamePanel;
	public HardcoreModeDescriptionPanelScript prefabHardcoreModeDescriptionPanel;

	[HideInInspector]
	public GameObject failedLoadSettingsPanel;
	[HideInInspector]
	public GameObject TutorialTouchPanel;
	[HideInInspector]
	public GameObject TutorialTouchPanel2;

	private LevelsPanelScript levelsPanel;
	private List<LevelListItemScript> levelListItems = new List<LevelListItemScript> ();
	private SettingsPanelScript settingsPanel;
	private GameObject aboutPanel;
	private WorkshopPanelScript workshopPanel;
	private GameObject pausePanel;
	private UnlockLevelPanelInGameScript unlockLevelPanelInGame;
	private RateGamePanelScript rateGamePanel;
	private HardcoreModeDescriptionPanelScript hardcoreDescriptionPanel;
	private bool timerWasRunningBeforePause;

	// Where the scene puts the back button; BackButton mode returns it there.
	private Vector2 backButtonAnchorMin;
	private Vector2 backButtonAnchorMax;
	private Vector2 backButtonPivot;
	private Vector2 backButtonAnchoredPosition;

	void Awake ()
	{
		RectTransform rt = BackButton.GetComponent<RectTransform> ();
		backButtonAnchorMin = rt.anchorMin;
		backButtonAnchorMax = rt.anchorMax;
		backButtonPivot = rt.pivot;
		backButtonAnchoredPosition = rt.anchoredPosition;
	}

	void Start ()
	{
		// GameController builds the failed-settings panel in its Awake, before the strings could
		// be set there.
		if (failedLoadSettingsPanel != null) {
			WorkshopButton.gameObject.SetActive (false);
			failedLoadSettingsPanel.transform.Find ("FailedLoadSettingsText").GetComponent<Text> ().text = GameController.FirstLetterToUpper (L.failedLoadSettings);
			failedLoadSettingsPanel.transform.Find ("TryAgainButton").GetComponentInChildren<Text> ().text = GameController.FirstLetterToUpper (L.tryAgain);
			failedLoadSettingsPanel.transform.Find ("CreateNewSettingsButton").GetComponentInChildren<Text> ().text = GameController.FirstLetterToUpper (L.createNewSettingsStr);
		}
	}

	private void PlayClick ()
	{
		MusicManager.instance.audioClick.Play ();
	}

	// ---------------------------------------------------------------- main menu

	public void setMainMenuScreen (bool active)
	{
		PlayButton.gameObject.SetActive (active);
		SettingsButton.gameObject.SetActive (active);
		AboutButton.gameObject.SetActive (active);
		WorkshopButton.gameObject.SetActive (active);
		if (active) {
			GameController.instance.currentScreen = ScreenType.MainMenuScreen;
			SettingsButton.GetComponent<CanvasGroup> ().alpha = 1;
			AboutButton.GetComponent<CanvasGroup> ().alpha = 1;
			WorkshopButton.GetComponent<CanvasGroup> ().alpha = 1;
			BackButton.gameObject.SetActive (false);
			MessageText.Show (L.tapToProceed);
			MessageText.selfObj.GetComponent<CanvasGroup> ().alpha = 1;
		} else {
			// The title may have come up over an idle main menu; it belongs to that screen only.
			if (GameController.instance.lcTitleMeshScript.gameObject.activeSelf) {
				GameController.instance.lcTitleMeshScript.Hide ();
				GameController.instance.StopCoroutine ("FadeOutMainMenuUI");
			}
			MessageText.Hide ();
		}
	}

	/// <summary>
	/// Back to the main menu from one of its screens: the camera returns to the menu rocket.
	/// </summary>
	private void ShowMainMenu ()
	{
		GameController gc = GameController.instance;
		gc.gaLogScreen (GameController.gaScreenMainMenu);
		gc.cameraPadding = gc.camerPaddingForRocket;
		gc.setCameraMovingToObject (gc.rocket.engineBlockGameObject, gc.cameraMenuSize, gc.cameraMenuSpeed);
		setMainMenuScreen (true);
	}

	private void MoveCameraTo (GameObject position, float size)
	{
		GameController.instance.cameraPadding = Vector3.zero;
		GameController.instance.setCameraMovingToObject (position, size, GameController.instance.cameraMenuSpeed);
	}

	public void PlayButtonTouched ()
	{
		PlayClick ();
		setMainMenuScreen (false);
		MoveCameraTo (GameController.instance.camLevelSelectPosition, GameController.instance.cameraMenuSize);
		ShowLevelPacks ();
	}

	public void SettingsButtonTouched ()
	{
		PlayClick ();
		setMainMenuScreen (false);
		GameController.instance.currentScreen = ScreenType.SettingsScreen;
		settingsPanel = Instantiate (prefabSettingsPanel);
		settingsPanel.transform.SetParent (transform, false);
		MoveCameraTo (GameController.instance.camSettingsPosition, GameController.instance.cameraMenuSize);
		GameController.instance.gaLogScreen (GameController.gaScreenSettingsMenu);
		SetBackButtonMode (BackButtonMode.BackButton);
	}

	public void AboutButtonTouched ()
	{
		PlayClick ();
		setMainMenuScreen (false);
		GameController.instance.currentScreen = ScreenType.AboutScreen;
		aboutPanel = Instantiate (prefabAboutPanel);
		aboutPanel.transform.SetParent (transform, false);
		aboutPanel.transform.Find ("CreatedText").GetComponent<Text> ().text = GameController.FirstLetterToUpper (L.created);
		aboutPanel.transform.Find ("WithHelpOfText").GetComponent<Text> ().text = GameController.FirstLetterToUpper (L.withHelpOf);
		aboutPanel.transform.Find ("MoreOurGamesText").GetComponent<Text> ().text = GameController.FirstLetterToUpper (L.moreOurGames);
		// There is no camera position of its own for the about screen; it shares the settings one.
		MoveCameraTo (GameController.instance.camSettingsPosition, GameController.instance.cameraMenuSize);
		GameController.instance.gaLogScreen (GameController.gaScreenAboutMenu);
		SetBackButtonMode (BackButtonMode.BackButton);
	}

	public void WorkshopButtonTouched ()
	{
		PlayClick ();
		setMainMenuScreen (false);
		// The screen is set first: SetRocketForWorkshopScreen checks it two frames later.
		GameController.instance.currentScreen = ScreenType.WorkshopScreen;
		GameController.instance.SetRocketForWorkshopScreen ();
		workshopPanel = Instantiate (prefabWorkshopPanel);
		workshopPanel.transform.SetParent (transform, false);
		MoveCameraTo (GameController.instance.camWorkshopPosition, GameController.instance.cameraWorkshopSize);
		GameController.instance.gaLogScreen (GameController.gaScreenWorkshopMenu);
		SetBackButtonMode (BackButtonMode.BackButton);
	}

	public void BackButtonTouched ()
	{
		GameController gc = GameController.instance;
		switch (gc.currentScreen) {
		case ScreenType.SettingsScreen:
			PlayClick ();
			settingsPanel.Close ();
			settingsPanel = null;
			ShowMainMenu ();
			break;
		case ScreenType.AboutScreen:
			PlayClick ();
			Destroy (aboutPanel);
			aboutPanel = null;
			ShowMainMenu ();
			break;
		case ScreenType.WorkshopScreen:
			PlayClick ();
			workshopPanel.Close ();
			workshopPanel = null;
			gc.RecreateRocket (gc.global.rocketSkin);
			ShowMainMenu ();
			break;
		case ScreenType.LevelPacksScreen:
			PlayClick ();
			CloseLevelsPanel ();
			ShowMainMenu ();
			break;
		case ScreenType.LevelsScreen:
			PlayClick ();
			ShowLevelPacks ();
			break;
		case ScreenType.PlayScreen:
			PauseGame ();
			break;
		case ScreenType.PlayPausedScreen:
			ResumeButtonTouched ();
			break;
		}
	}

	public void SetBackButtonMode (BackButtonMode mode)
	{
		BackButton.gameObject.SetActive (true);
		RectTransform rt = BackButton.GetComponent<RectTransform> ();
		if (mode == BackButtonMode.BackButton) {
			rt.anchorMin = backButtonAnchorMin;
			rt.anchorMax = backButtonAnchorMax;
			rt.pivot = backButtonPivot;
			rt.anchoredPosition = backButtonAnchoredPosition;
		} else {
			Vector2 corner;
			switch (GameController.instance.global.pausePosition) {
			case ButtonPosition.BottomLeft:
				corner = new Vector2 (0, 0);
				break;
			case ButtonPosition.BottomRight:
				corner = new Vector2 (1, 0);
				break;
			case ButtonPosition.TopLeft:
				corner = new Vector2 (0, 1);
				break;
			case ButtonPosition.TopRight:
				corner = new Vector2 (1, 1);
				break;
			default:
				throw new System.NotImplementedException ("pausePosition = " + GameController.instance.global.pausePosition);
			}
			rt.anchorMin = corner;
			rt.anchorMax = corner;
			rt.pivot = corner;
			// The margin points from the corner into the screen.
			rt.anchoredPosition = new Vector2 ((1 - corner.x * 2) * pauseButtonMargin, (1 - corner.y * 2) * pauseButtonMargin);
		}
	}

	// ---------------------------------------------------------------- chapter and level lists

	private void ShowLevelPacks ()
	{
		GameController gc = GameController.instance;
		gc.currentScreen = ScreenType.LevelPacksScreen;
		gc.gaLogScreen (GameController.gaScreenLevelPacksMenu);
		SetBackButtonMode (BackButtonMode.BackButton);
		ClearLevelsPanel ();
		foreach (LevelPack lp in gc.levelPacksList) {
			LevelPackListItemScript item = Instantiate (prefabLevelPackListItem);
			item.transform.SetParent (levelsPanel.gridWithItems.transform, false);
			int levelPackIndex = gc.getLevelPackIndex (lp.id);
			item.set (lp.id, lp.name, gc.getNumberOfCompletedLevelsInLevelPack (levelPackIndex), lp.levelsList.Count);
			item.m_callbackSingleClick = LevelPackListItemTouched;
		}
		HardcoreButton.gameObject.SetActive (gc.checkLastLevelInLastChapterCompleted (false));
		SetHardcoreButton ();
	}

	public void LevelPackListItemTouched (int levelPackId)
	{
		GameController gc = GameController.instance;
		PlayClick ();
		int levelPackIndex = gc.getLevelPackIndex (levelPackId);
		if (levelPackIndex > 0 && !gc.checkIfLastLevelInLevelPackIsCompleted (levelPackIndex - 1)) {
			Toast.Show (L.completeFirstChapter);
			return;
		}
		ShowLevels (levelPackId);
	}

	private void ShowLevels (int levelPackId)
	{
		GameController gc = GameController.instance;
		gc.currentScreen = ScreenType.LevelsScreen;
		gc.gaLogScreen (GameController.gaScreenLevelsMenu);
		HardcoreButton.gameObject.SetActive (false);
		ClearLevelsPanel ();
		LevelPack lp = gc.getLevelPack (levelPackId);
		for (int i = 0; i < lp.levelsList.Count; i++) {
			Level level = lp.levelsList [i];
			LevelListItemScript item = Instantiate (prefabLevelListItem);
			item.transform.SetParent (levelsPanel.gridWithItems.transform, false);
			item.maskRT = levelsPanel.maskRT;
			item.canvas = GetComponent<Canvas> ();
			// A level is open when it is the first one or the one before it has a best time.
			bool available = i == 0 || gc.getBestLevelTime (levelPackId, lp.levelsList [i - 1].id) > 0;
			item.set (level.id, levelPackId, level.difficulty, gc.getBestLevelTime (levelPackId, level.id), level.creatorName, level.levelName, available, i + 1);
			item.m_callbackSingleClick = LevelListItemTouched;
			levelListItems.Add (item);
		}
	}

	public void LevelListItemTouched (int levelPackId, int levelId)
	{
		GameController gc = GameController.instance;
		string levelName = gc.getResourceLabyrinthLevelName (levelPackId, levelId);
		bool unlocked = gc.global.unLId.Contains (levelName) || gc.global.LUnB;
		if (!unlocked && gc.global.canUnL > 0) {
			gc.global.canUnL--;
			gc.global.unLId.Add (levelName);
			Global.Save (gc.global, true);
			unlocked = true;
		}
		if (!unlocked) {
			levelListItems [gc.getLevelIndex (levelPackId, levelId)].SetUnlockLevelPanel (true);
			return;
		}
		CloseLevelsPanel ();
		if (levelPackId == 1) {
			gc.SetBackground (GameController.Background.Earth);
		} else if (levelPackId == 2) {
			gc.SetBackground (GameController.Background.Mars);
		}
		if (!gc.LoadLevel (levelPackId, levelId, true, false)) {
			Toast.Show (L.couldntLoadLevel);
		}
	}

	/// <summary>
	/// Empties the list panel, creating it first when it is not open.
	/// </summary>
	private void ClearLevelsPanel ()
	{
		if (levelsPanel == null) {
			levelsPanel = Instantiate (prefabLevelsPanel);
			levelsPanel.transform.SetParent (transform, false);
		}
		foreach (Transform child in levelsPanel.gridWithItems.transform) {
			child.gameObject.SetActive (false);
			Destroy (child.gameObject);
		}
		levelListItems.Clear ();
	}

	private void CloseLevelsPanel ()
	{
		if (levelsPanel != null) {
			Destroy (levelsPanel.gameObject);
			levelsPanel = null;
		}
		levelListItems.Clear ();
		HardcoreButton.gameObject.SetActive (false);
		if (hardcoreDescriptionPanel != null) {
			Destroy (hardcoreDescriptionPanel.gameObject);
			hardcoreDescriptionPanel = null;
		}
	}

	// ---------------------------------------------------------------- hardcore

	public void HardcoreButtonTouched ()
	{
		GameController gc = GameController.instance;
		PlayClick ();
		gc.global.hardcore = !gc.global.hardcore;
		if (gc.global.hardcore && !gc.global.hardcoreDescriptionShowed) {
			hardcoreDescriptionPanel = Instantiate (prefabHardcoreModeDescriptionPanel);
			hardcoreDescriptionPanel.transform.SetParent (transform, false);
			hardcoreDescriptionPanel.okButton.onClick.AddListener (() => { CloseHardcoreModeDescriptionPanel (); });
			gc.global.hardcoreDescriptionShowed = true;
		}
		Global.Save (gc.global, true);
		// Completed counts are kept per mode, so the chapter list is shown again for the new mode.
		if (gc.currentScreen == ScreenType.LevelPacksScreen) {
			ShowLevelPacks ();
		}
		SetHardcoreButton ();
	}

	private void SetHardcoreButton ()
	{
		string state = GameController.instance.global.hardcore ? L.on : L.off;
		HardcoreButton.GetComponentInChildren<Text> (true).text = GameController.FirstLetterToUpper (L.hardcoreMode) + " " + state.ToUpper ();
	}

	public void CloseHardcoreModeDescriptionPanel ()
	{
		PlayClick ();
		if (hardcoreDescriptionPanel != null) {
			Destroy (hardcoreDescriptionPanel.gameObject);
			hardcoreDescriptionPanel = null;
		}
	}

	// ---------------------------------------------------------------- pause

	private void PauseGame ()
	{
		GameController gc = GameController.instance;
		PlayClick ();
		gc.currentScreen = ScreenType.PlayPausedScreen;
		BackButton.gameObject.SetActive (false);
		pausePanel = Instantiate (prefabPausePanel);
		pausePanel.transform.SetParent (transform, false);
		pausePanel.transform.Find ("ResumeButton").GetComponentInChildren<Text> ().text = GameController.FirstLetterToUpper (L.resume);
		pausePanel.transform.Find ("RestartButton").GetComponentInChildren<Text> ().text = GameController.FirstLetterToUpper (L.restart);
		pausePanel.transform.Find ("MenuButton").GetComponentInChildren<Text> ().text = GameController.FirstLetterToUpper (L.menu);
		Time.timeScale = 0;
		gc.setBlur (true);
		timerWasRunningBeforePause = gc.Timer.mode == TimerScript.Mode.Play;
		gc.Timer.PauseTimer ();
		MusicManager.instance.setMusicLowpassed (true);
		gc.gaLogScreen (GameController.gaScreenPlayPaused);
	}

	/// <summary>
	/// Undoes what PauseGame did to time, blur and music and closes the pause panel.
	/// </summary>
	private void LeavePause ()
	{
		Destroy (pausePanel);
		pausePanel = null;
		Time.timeScale = 1;
		GameController.instance.setBlur (false);
		MusicManager.instance.setMusicLowpassed (false);
	}

	public void ResumeButtonTouched ()
	{
		GameController gc = GameController.instance;
		PlayClick ();
		LeavePause ();
		gc.currentScreen = ScreenType.PlayScreen;
		SetBackButtonMode (BackButtonMode.PauseButton);
		gc.gaLogScreen (GameController.gaScreenPlay);
		if (timerWasRunningBeforePause) {
			gc.Timer.ResumeTimer ();
		}
		// A countdown that ended during the pause leaves the level off and the timer paused.
		if (!gc.loadedLevel.activeSelf && FindObjectOfType<TimerBlockyNumbers> () == null) {
			setLoadedLevelAndRocketActive (true);
			gc.Timer.ResumeTimer ();
		}
	}

	public void RestartButtonTouched ()
	{
		GameController gc = GameController.instance;
		PlayClick ();
		LeavePause ();
		// The tutorial runs only on a first start, as after a crash.
		if (gc.isTutorial) {
			gc.CloseTutorial ();
		}
		CloseUnlockLevelPanelInGame ();
		gc.LoadLevel (gc.currentLevelPackId, gc.currentLevelId, false, true);
	}

	public void MenuButtonTouched ()
	{
		GameController gc = GameController.instance;
		PlayClick ();
		LeavePause ();
		gc.CloseTutorial ();
		CloseUnlockLevelPanelInGame ();
		MessageText.Hide ();
		gc.Timer.StopTimer (true);
		// The screen is set before the menu level loads, so its rocket keeps the steam effect.
		gc.currentScreen = ScreenType.MainMenuScreen;
		gc.LoadLevel (gc.prefabLevelMenu);
		gc.SetCameraSize ();
		MusicManager.instance.setMusic (MusicManager.Music.Intro);
		gc.gaLogScreen (GameController.gaScreenMainMenu);
		setMainMenuScreen (true);
	}

	/// <summary>
	/// The 3-2-1 countdown holds the level and the rocket still by switching them off.
	/// </summary>
	public void setLoadedLevelAndRocketActive (bool active)
	{
		GameController gc = GameController.instance;
		if (gc.loadedLevel != null) {
			gc.loadedLevel.SetActive (active);
		}
		if (gc.rocket != null) {
			gc.rocket.gameObject.SetActive (active);
		}
	}

	// ---------------------------------------------------------------- unlock next level in game

	public void ActivateUnlockLevelPanelInGame ()
	{
		// Every tap after a win asks for the next level again; one panel is enough.
		if (unlockLevelPanelInGame != null) {
			return;
		}
		unlockLevelPanelInGame = Instantiate (prefabUnlockLevelPanelInGame);
		unlockLevelPanelInGame.transform.SetParent (transform, false);
		unlockLevelPanelInGame.toolCanvasScript = this;
		GameController.instance.gaLogScreen (GameController.gaScreenUnlockNextLevel);
	}

	private void CloseUnlockLevelPanelInGame ()
	{
		if (unlockLevelPanelInGame != null) {
			Destroy (unlockLevelPanelInGame.gameObject);
			unlockLevelPanelInGame = null;
		}
	}

	public void ProcessGettingRewardWhileUnlockLevelPanelActive ()
	{
		// Only the open panel's reward loads the next level.
		if (unlockLevelPanelInGame == null) {
			return;
		}
		CloseUnlockLevelPanelInGame ();
		GameController.instance.LoadNextLevel (GameController.instance.currentLevelPackId, GameController.instance.currentLevelId);
	}

	/// <summary>
	/// Counts 20 seconds down on the in-game unlock panel's fallback button, then lets it be
	/// pressed. Runs on the panel, so it stops when the panel goes.
	/// </summary>
	public IEnumerator UnlockLevelDelayedCoroutine ()
	{
		yield return null;

		float defaultDelay = 20f;
		float timeElapsed = 0f;
		float timeSinceStartup = Time.realtimeSinceStartup;

		while (timeElapsed < defaultDelay && unlockLevelPanelInGame != null && unlockLevelPanelInGame.nextLevelButton != null) {
			timeElapsed = Time.realtimeSinceStartup - timeSinceStartup;
			unlockLevelPanelInGame.nextLevelButton.GetComponentInChildren<Text> ().text = string.Format (GameController.FirstLetterOfEachToUpper (L.unlockLevel) + " ({0})", Mathf.Ceil (defaultDelay - timeElapsed));
			yield return null;
		}

		if (unlockLevelPanelInGame != null && unlockLevelPanelInGame.nextLevelButton != null) {
			unlockLevelPanelInGame.nextLevelButton.interactable = true;
			unlockLevelPanelInGame.nextLevelButton.GetComponentInChildren<Text> ().text = GameController.FirstLetterOfEachToUpper (L.unlockLevel);
		}
	}

	// ---------------------------------------------------------------- rate dialog

	public void ActivateRateGamePanel ()
	{
		if (rateGamePanel != null) {
			return;
		}
		rateGamePanel = Instantiate (prefabRateGamePanel);
		rateGamePanel.transform.SetParent (transform, false);
		rateGamePanel.RateGameButton.onClick.AddListener (() => { RateGameButtonTouched (); });
		rateGamePanel.CancelButton.onClick.AddListener (() => { CloseRateGamePanel (); });
		GameController.instance.gaLogScreen (GameController.gaScreenRateGame);
	}

	public void RateGameButtonTouched ()
	{
		RateGamePanelScript.RateButtonTouched ();
		CloseRateGamePanel ();
	}

	public void CloseRateGamePanel ()
	{
		PlayClick ();
		if (rateGamePanel != null) {
			Destroy (rateGamePanel.gameObject);
			rateGamePanel = null;
		}
	}

	// ---------------------------------------------------------------- failed settings

	public void TryAgainButtonTouched ()
	{
		GameController gc = GameController.instance;
		PlayClick ();
		Global global = Global.Load (true);
		if (global == null) {
			Toast.Show (L.failedLoadSettings);
			return;
		}
		gc.global = global;
		// The strings were read for the system language; the loaded settings may name another.
		L.init (gc.global.language);
		gc.SetLevels ();
		FinishStartUp ();
	}

	public void CreateNewSettingsButtonTouched ()
	{
		GameController gc = GameController.instance;
		PlayClick ();
		gc.global = new Global (gc.systemLanguage);
		Global.Save (gc.global, true);
		FinishStartUp ();
	}

	private void FinishStartUp ()
	{
		Destroy (failedLoadSettingsPanel);
		failedLoadSettingsPanel = null;
		GameController.instance.globalLoaded = true;
		// doWhenSettingsFinallyLoaded shows the main buttons again through setMainMenuScreen.
		GameController.instance.doWhenSettingsFinallyLoaded ();
	}
}
