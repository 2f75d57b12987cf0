/*
 * Runs a settings panel whose labels and controls mirror the shared GameController.instance.global
 * settings object and the localised strings in L. Start and setStrings fill every label from those
 * sources. Each touch or value-changed handler changes one setting and refreshes its label, and
 * most of them then save the settings with Global.Save, but only while globalLoaded is true.
 * Antialiasing is applied straight to QualitySettings and copied into the settings only in Close,
 * which saves without that check and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanelScript : MonoBehaviour
{
    public Text SettingsText;
    public Text LanguageText;
    public Button LanguageRuButton;
    public Button LanguageEnButton;
    public Button LanguageDeButton;
    public Button ShowFPSButton;
    public Text ShowCompassText;
    public Button ShowCompassButton;
    public Text SoundText;
    public Button SoundButton;
    public Text MusicText;
    public Button MusicButton;
    public Button RestorePurchases;
    public Text RestorePurchasesText;
    public Slider musicVolumeSlider;
    public Slider soundsVolumeSlider;
    public Button DebugButton;
    public Text ControlsText;
    public Button ControlsButton;
    public Text ControlsButtonText;
    public Button ControlsHintButton;

    public Text AntialiasingText;
    public Dropdown AntialiasingDropdown;

    public Text TimerText;
    public Dropdown TimerDropdown;

    public Text OrientationText;
    public Dropdown OrientationDropdown;

    public Text PausePositionText;
    public Button PausePositionButton;

    /// <summary>
    /// Labels are filled before the sliders move. Assigning Slider.value fires onValueChanged when
    /// the value differs, so if setMusicVolume and setSoundsVolume are wired there, the stored
    /// levels also reach the mixer.
    /// </summary>
    private void Start()
    {
        setStrings();
        musicVolumeSlider.value = GameController.instance.global.musicVol;
        soundsVolumeSlider.value = GameController.instance.global.soundVol;
    }

    /// <summary>
    /// Reads all text from the current L strings and current settings rather than caching it,
    /// because SetLanguage calls this again after L.init. The Set...Dropdown calls assign
    /// Dropdown.value, which fires onValueChanged when the value differs, so any wired handler runs
    /// with the value just read from the settings.
    /// </summary>
    public void setStrings()
    {
        SettingsText.text = L.settings;
        LanguageText.text = L.language;
        SetShowFPSButton();
        ShowCompassText.text = L.compass;
        SetShowCompassButton();
        SoundText.text = L.sound;
        MusicText.text = L.music;
        RestorePurchasesText.text = L.restorePurchases;
        SetDebugButton();
        ControlsText.text = GameController.FirstLetterToUpper(L.controls);
        SetControlsButton();

        SetAntialiasingDropdown();
        AntialiasingText.text = GameController.FirstLetterToUpper(L.antialiasing);

        SetTimerDropdown();
        TimerText.text = GameController.FirstLetterToUpper(L.timer);

        SetOrientationDropdown();
        OrientationText.text = GameController.FirstLetterToUpper(L.orientation);

        PausePositionText.text = GameController.FirstLetterToUpper(L.pause);
        SetPausePositionButton();
    }

    /// <summary>
    /// Cycles BottomLeft, BottomRight, TopLeft, TopRight, then back to BottomLeft. Any other stored
    /// value is left as is, and the label then shows Undefined.
    /// </summary>
    public void SetPausePositionButtonTouched()
    {
        if (GameController.instance.global.pausePosition == ButtonPosition.BottomLeft)
        {
            GameController.instance.global.pausePosition = ButtonPosition.BottomRight;
        }
        else if (GameController.instance.global.pausePosition == ButtonPosition.BottomRight)
        {
            GameController.instance.global.pausePosition = ButtonPosition.TopLeft;
        }
        else if (GameController.instance.global.pausePosition == ButtonPosition.TopLeft)
        {
            GameController.instance.global.pausePosition = ButtonPosition.TopRight;
        }
        else if (GameController.instance.global.pausePosition == ButtonPosition.TopRight)
        {
            GameController.instance.global.pausePosition = ButtonPosition.BottomLeft;
        }
        SetPausePositionButton();
        // Skipped while globalLoaded is false, so the change then lives only in memory. The same
        // guard precedes every save in this class except the one in Close.
        if (GameController.instance.globalLoaded)
        {
            Global.Save(GameController.instance.global, true);
        }
    }

    /// <summary>
    /// The label is the vertical word, a space, then the horizontal word, each with its first
    /// letter raised; BottomRight yields L.bottom, a space, then L.right.
    /// </summary>
    public void SetPausePositionButton()
    {
        switch (GameController.instance.global.pausePosition)
        {
            case ButtonPosition.BottomLeft:
                PausePositionButton.GetComponentInChildren<Text>().text = 
                    GameController.FirstLetterToUpper(L.bottom) + " " + GameController.FirstLetterToUpper(L.left);
                break;
            case ButtonPosition.BottomRight:
                PausePositionButton.GetComponentInChildren<Text>().text =
                    GameController.FirstLetterToUpper(L.bottom) + " " + GameController.FirstLetterToUpper(L.right);
                break;
            case ButtonPosition.TopLeft:
                PausePositionButton.GetComponentInChildren<Text>().text =
                    GameController.FirstLetterToUpper(L.top) + " " + GameController.FirstLetterToUpper(L.left);
                break;
            case ButtonPosition.TopRight:
                PausePositionButton.GetComponentInChildren<Text>().text =
                    GameController.FirstLetterToUpper(L.top) + " " + GameController.FirstLetterToUpper(L.right);
                break;
            default:
                PausePositionButton.GetComponentInChildren<Text>().text = "Undefined";
                break;
        }
    }

    /// <summary>
    /// Builds a two-line hint, one line per screen side, from L fragments joined with spaces. With
    /// normal controls each line repeats the same side (left then left, right then right). With
    /// controlsInverse the second side word, the one just before L.thrust, is swapped. The method
    /// only shows text and changes no state.
    /// </summary>
    public void ControlsHintButtonTouched()
    {
        string text;
        if (!GameController.instance.global.controlsInverse)
        {
            text = GameController.FirstLetterToUpper(L.touch) + " " + L.leftVinF + " " + L.sideOfTheScreenToTurnOn +
                           " " + L.leftVinM + " " + L.thrust;
            text += "\n" + GameController.FirstLetterToUpper(L.touch) + " " + L.rightVinF + " " +
                           L.sideOfTheScreenToTurnOn + " " + L.rightVinM + " " + L.thrust;
            Toast.Show(text, 3.0f, 1.0f, true);
        }
        else
        {
            text = GameController.FirstLetterToUpper(L.touch) + " " + L.leftVinF + " " + L.sideOfTheScreenToTurnOn +
                   " " + L.rightVinM + " " + L.thrust;
            text += "\n" + GameController.FirstLetterToUpper(L.touch) + " " + L.rightVinF + " " +
                           L.sideOfTheScreenToTurnOn + " " + L.leftVinM + " " + L.thrust;
            Toast.Show(text, 3.0f, 1.0f, true);
        }
    }

    /// <summary>
    /// Toggles controlsInverse and relabels the button. It then reports the new value to gaLogEvent
    /// as inverse=True or inverse=False (bool.ToString), plays the click, and saves under the
    /// globalLoaded guard.
    /// </summary>
    public void ControlsButtonTouched()
    {
        GameController.instance.global.controlsInverse = !GameController.instance.global.controlsInverse;
        SetControlsButton();
        GameController.instance.gaLogEvent("ChangeControlsTo", "inverse=" + GameController.instance.global.controlsInverse, string.Empty, 1);
        MusicManager.instance.audioClick.Play();
        if (GameController.instance.globalLoaded)
        {
            Global.Save(GameController.instance.global, true);
        }
    }

    public void SetControlsButton()
    {
        if (!GameController.instance.global.controlsInverse)
        {
            ControlsButtonText.text = L.usualControls.ToUpper();
        }
        else
        {
            ControlsButtonText.text = L.inverse.ToUpper();
        }
    }

    /// <summary>
    /// Debug state lives in GameController.isDebug, not in the saved settings, so the debug toggle
    /// never reaches Global.Save.
    /// </summary>
    public void SetDebugButton()
    {
        if (GameController.instance.isDebug)
        {
            DebugButton.transform.GetComponentInChildren<Text>().text = "Debug\n" + L.on.ToUpperInvariant();
        }
        else
        {
            DebugButton.transform.GetComponentInChildren<Text>().text = "Debug\n" + L.off.ToUpper();
        }
    }

    /// <summary>
    /// Shows or hides FPSCounter and versionText together with debug mode. ShowFPSButtonTouched
    /// also drives FPSCounter, so whichever toggle ran last decides whether the counter is visible.
    /// </summary>
    public void DebugButtonTouched()
    {
        GameController.instance.isDebug = !GameController.instance.isDebug;
        GameController.instance.FPSCounter.SetActive(GameController.instance.isDebug);
        GameController.instance.versionText.gameObject.SetActive(GameController.instance.isDebug);
        SetDebugButton();
    }

    /// <summary>
    /// Maps the stored orientation to a dropdown index: Auto 0, Portrait 1, PortraitUpsideDown 2,
    /// LandscapeLeft 3, LandscapeRight 4, and any other value 0. GetOrientationString and
    /// OrientationDropdownValueChangedHandler use the same order, so the three must change
    /// together. The dropdown needs at least five options, or options[4] throws.
    /// </summary>
    public void SetOrientationDropdown()
    {
        if (GameController.instance.global.screenOrientation == Orientation.Portrait)
        {
            OrientationDropdown.value = 1;
        }
        else if (GameController.instance.global.screenOrientation == Orientation.PortraitUpsideDown)
        {
            OrientationDropdown.value = 2;
        }
        else if (GameController.instance.global.screenOrientation == Orientation.LandscapeLeft)
        {
            OrientationDropdown.value = 3;
        }
        else if (GameController.instance.global.screenOrientation == Orientation.LandscapeRight)
        {
            OrientationDropdown.value = 4;
        }
        else if (GameController.instance.global.screenOrientation == Orientation.Auto)
        {
            OrientationDropdown.value = 0;
        }
        else
        {
            OrientationDropdown.value = 0;
        }
        // The caption is written straight into the first child's Text because the option texts are
        // relabelled only afterwards, and assigning an unchanged value does not refresh the
        // caption. After a language switch that keeps the same orientation, the caption would
        // otherwise keep the old text. Child 0 must carry a Text.
        OrientationDropdown.transform.GetChild(0).GetComponent<Text>().text = GameController.FirstLetterOfEachToUpper(GetOrientationString(OrientationDropdown.value));
        OrientationDropdown.options[0].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(0));
        OrientationDropdown.options[1].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(1));
        OrientationDropdown.options[2].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(2));
        OrientationDropdown.options[3].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(3));
        OrientationDropdown.options[4].text = GameController.FirstLetterOfEachToUpper(GetOrientationString(4));
    }

    /// <summary>
    /// An index outside 0 to 4 throws NotImplementedException with the index in its message.
    /// </summary>
    private string GetOrientationString(int value)
    {
        switch (value)
        {
            case 0:
                return L.auto;
            case 1:
                return L.portrait;
            case 2:
                return L.portraitUpsideDown;
            case 3:
                return L.landscapeLeft;
            case 4:
                return L.landscapeRight;
            default:
                throw new System.NotImplementedException("value = " + value);
        }
    }

    /// <summary>
    /// Each case stores the orientation, applies it to Screen.orientation at once, and saves.
    /// Choosing the orientation already stored does nothing, so a value assigned while
    /// SetOrientationDropdown redraws neither re-applies nor re-saves.
    /// </summary>
    public void OrientationDropdownValueChangedHandler(Dropdown target)
    {
        switch (target.value)
        {
            case 0:
                if (GameController.instance.global.screenOrientation != Orientation.Auto)
                {
                    GameController.instance.global.screenOrientation = Orientation.Auto;
                    Screen.orientation = ScreenOrientation.AutoRotation;
                    if (GameController.instance.globalLoaded)
                    {
                        Global.Save(GameController.instance.global, true);
                    }
                }
                break;
            case 1:
                if (GameController.instance.global.screenOrientation != Orientation.Portrait)
                {
                    GameController.instance.global.screenOrientation = Orientation.Portrait;
                    Screen.orientation = ScreenOrientation.Portrait;
                    if (GameController.instance.globalLoaded)
                    {
                        Global.Save(GameController.instance.global, true);
                    }
                }
                break;
            case 2:
                if (GameController.instance.global.screenOrientation != Orientation.PortraitUpsideDown)
                {
                    GameController.instance.global.screenOrientation = Orientation.PortraitUpsideDown;
                    Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                    if (GameController.instance.globalLoaded)
                    {
                        Global.Save(GameController.instance.global, true);
                    }
                }
                break;
            case 3:
                if (GameController.instance.global.screenOrientation != Orientation.LandscapeLeft)
                {
                    GameController.instance.global.screenOrientation = Orientation.LandscapeLeft;
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    if (GameController.instance.globalLoaded)
                    {
                        Global.Save(GameController.instance.global, true);
                    }
                }
                break;
            case 4:
                if (GameController.instance.global.screenOrientation != Orientation.LandscapeRight)
                {
                    GameController.instance.global.screenOrientation = Orientation.LandscapeRight;
                    Screen.orientation = ScreenOrientation.LandscapeRight;
                    if (GameController.instance.globalLoaded)
                    {
                        Global.Save(GameController.instance.global, true);
                    }
                }
                break;
            default:
                throw new System.NotImplementedException("value = " + target.value);
        }
    }

    /// <summary>
    /// Maps the stored timer mode to an index: OnReplays 0, Always 1, Never 2, and any other mode
    /// 0. GetTimerString and TimerDropdownValueChangedHandler share this order, and the dropdown
    /// needs three options. The caption is written directly for the same reason as in
    /// SetOrientationDropdown.
    /// </summary>
    public void SetTimerDropdown()
    {
        if (GameController.instance.global.timerMode == TimerMode.Never)
        {
            TimerDropdown.value = 2;
        }
        else if (GameController.instance.global.timerMode == TimerMode.Always)
        {
            TimerDropdown.value = 1;
        }
        else if (GameController.instance.global.timerMode == TimerMode.OnReplays)
        {
            TimerDropdown.value = 0;
        }
        else
        {
            TimerDropdown.value = 0;
        }
        TimerDropdown.transform.GetChild(0).GetComponent<Text>().text = GameController.FirstLetterToUpper(GetTimerString(TimerDropdown.value));
        TimerDropdown.options[0].text = GameController.FirstLetterToUpper(GetTimerString(0));
        TimerDropdown.options[1].text = GameController.FirstLetterToUpper(GetTimerString(1));
        TimerDropdown.options[2].text = GameController.FirstLetterToUpper(GetTimerString(2));
    }

    private string GetTimerString(int value)
    {
        switch (value)
        {
            case 0:
                return L.onReplay;
            case 1:
                return L.always;
            case 2:
                return L.never;
            default:
                throw new System.NotImplementedException("value = " + value);
        }
    }

    /// <summary>
    /// Unlike the orientation handler, this stores and saves even when the chosen mode equals the
    /// stored one. If it is wired to the dropdown, an index changed inside SetTimerDropdown
    /// triggers a save of the unchanged mode.
    /// </summary>
    public void TimerDropdownValueChangedHandler(Dropdown target)
    {
        switch (target.value)
        {
            case 0:
                GameController.instance.global.timerMode = TimerMode.OnReplays;
                if (GameController.instance.globalLoaded)
                {
                    Global.Save(GameController.instance.global, true);
                }
                break;
            case 1:
                GameController.instance.global.timerMode = TimerMode.Always;
                if (GameController.instance.globalLoaded)
                {
                    Global.Save(GameController.instance.global, true);
                }
                break;
            case 2:
                GameController.instance.global.timerMode = TimerMode.Never;
                if (GameController.instance.globalLoaded)
                {
                    Global.Save(GameController.instance.global, true);
                }
                break;
            default:
                throw new System.NotImplementedException("value = " + target.value);
        }
    }

    /// <summary>
    /// Maps QualitySettings.antiAliasing to an index: 8 to 3, 4 to 2, 2 to 1, and anything else, 0
    /// included, to 0. This is the inverse of the 2^index rule in the handler below. Only option 0
    /// gets the localised off text, and the caption is written directly only for 0; options 1 to 3
    /// keep their own text.
    /// </summary>
    public void SetAntialiasingDropdown()
    {
        if (QualitySettings.antiAliasing == 8)
        {
            AntialiasingDropdown.value = 3;
        }
        else if (QualitySettings.antiAliasing == 4)
        {
            AntialiasingDropdown.value = 2;
        }
        else if (QualitySettings.antiAliasing == 2)
        {
            AntialiasingDropdown.value = 1;
        }
        else
        {
            AntialiasingDropdown.value = 0;
        }
        if (AntialiasingDropdown.value == 0)
        {
            AntialiasingDropdown.transform.GetChild(0).GetComponent<Text>().text = GameController.FirstLetterToUpper(L.off);
        }
        AntialiasingDropdown.options[0].text = GameController.FirstLetterToUpper(L.off);
    }

    public void AntialiasingDropdownValueChangedHandler(Dropdown target)
    {
        // An index n above 0 becomes 2^n samples: 1 gives 2, 2 gives 4, 3 gives 8. Index 0 stays
        // 0, which turns multisampling off. The level takes effect at once but reaches the saved
        // settings only in Close.
        int antialiasSampleVal = 0;
        if (target.value > 0)
        {
            antialiasSampleVal = TwoPowX(target.value);
        }
        QualitySettings.antiAliasing = antialiasSampleVal;
    }

    /// <summary>
    /// Computes 2^power by a left shift, e.g. 3 gives 8. C# masks an int shift count to its low
    /// five bits, so 31 gives int.MinValue and 32 gives 1.
    /// </summary>
    public static int TwoPowX(int power)
    {
        return 1 << power;
    }

    /// <summary>
    /// Converts the linear slider level to decibels as 40 × log10(level) for the mixer parameter
    /// musicVol: 1 gives 0 dB, 0.5 about −12 dB, 0.1 gives −40 dB. Levels at or below 0 become
    /// 0.001, that is −120 dB, because log10(0) is negative infinity. The raw level is stored in
    /// the settings but not saved here.
    /// </summary>
    public void setMusicVolume(float musicLvl)
    {
        MusicManager.instance.masterAudioMixer.SetFloat("musicVol", 
            Mathf.Log10(musicLvl <= 0.0f ? 0.001f : musicLvl) * 40);
        GameController.instance.global.musicVol = musicLvl;
    }

    /// <summary>
    /// Uses the same curve on soundsVol; 0.25, for example, gives about −24 dB.
    /// </summary>
    public void setSoundsVolume(float soundsLvl)
    {
        MusicManager.instance.masterAudioMixer.SetFloat("soundsVol", 
            Mathf.Log10(soundsLvl <= 0.0f ? 0.001f : soundsLvl) * 40);
        GameController.instance.global.soundVol = soundsLvl;
    }

    public void SetShowFPSButton()
    {
        if (GameController.instance.global.showFPS)
        {
            ShowFPSButton.transform.GetComponentInChildren<Text>().text = L.on.ToUpperInvariant();
        }
        else
        {
            ShowFPSButton.transform.GetComponentInChildren<Text>().text = L.off.ToUpper();
        }
    }

    public void ShowFPSButtonTouched()
    {
        GameController.instance.global.showFPS = !GameController.instance.global.showFPS;
        GameController.instance.FPSCounter.SetActive(GameController.instance.global.showFPS);
        SetShowFPSButton();
        MusicManager.instance.audioClick.Play();
        if (GameController.instance.globalLoaded)
        {
            Global.Save(GameController.instance.global, true);
        }
    }

    public void SetShowCompassButton()
    {
        if (GameController.instance.global.showCompass)
        {
            ShowCompassButton.transform.GetComponentInChildren<Text>().text = L.on.ToUpperInvariant();
        }
        else
        {
            ShowCompassButton.transform.GetComponentInChildren<Text>().text = L.off.ToUpper();
        }
    }

    /// <summary>
    /// Only the stored flag and the label change here; this panel touches no compass object.
    /// </summary>
    public void ShowCompassButtonTouched()
    {
        GameController.instance.global.showCompass = !GameController.instance.global.showCompass;
        SetShowCompassButton();
        MusicManager.instance.audioClick.Play();
        if (GameController.instance.globalLoaded)
        {
            Global.Save(GameController.instance.global, true);
        }
    }

    public void LanguageEnButtonTouched()
    {
        SetLanguage(Language.EN);
    }

    public void LanguageRuButtonTouched()
    {
        SetLanguage(Language.RU);
    }

    public void LanguageDeButtonTouched()
    {
        SetLanguage(Language.DE);
    }

    /// <summary>
    /// Reloads the strings of the chosen language, rebuilds the level list (its names are
    /// localized) and relabels this panel.
    /// </summary>
    private void SetLanguage(Language language)
    {
        GameController.instance.global.language = language;
        // L.init must run before SetLevels and setStrings, since both read the strings it loads.
        L.init(GameController.instance.global.language);
        GameController.instance.SetLevels();
        setStrings();
        MusicManager.instance.audioClick.Play();
        if (GameController.instance.globalLoaded)
        {
            Global.Save(GameController.instance.global, true);
        }
    }

    public void RestorePurchasesButtonTouched()
    {
        GameController.instance.purchaser.RestorePurchases();
    }

    public void Close()
    {
        // Copies the live antialiasing level into the settings, the only place this panel records
        // it. It then saves without the globalLoaded guard used elsewhere and destroys the whole
        // panel object.
        GameController.instance.global.antialiasing = QualitySettings.antiAliasing;
        Global.Save(GameController.instance.global, true);
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
    }
}
