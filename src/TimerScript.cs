/*
 * Shows the run time of the current level and compares it with the stored best time. StartTimer
 * looks up the level's best time in the normal or the hardcore table, and widens the panel to show
 * it next to the clock when timerMode allows; it then switches to Play. Update adds frame time,
 * rewrites the clock text and colours it by whether the run is still ahead of the best.
 * PauseTimer, ResumeTimer and StopTimer move between Play, Paused and Stopped, and only Stopped
 * discards the elapsed time.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class TimerScript : MonoBehaviour {

    public Text timerText;
    public Text textSplit;
    public Text bestTimeText;
    private float timePassed;
    /// <summary>
    /// Both -1 and 0 mean there is no best time; only values above 0 are compared or shown.
    /// </summary>
    private float bestTime = -1;
    private RectTransform rt;
    public float SingleTimeWidth = 85;
    public float DoubleTimeWidth = 160;

    private Image timerBckgImage;

    [Tooltip("Just default text color - usually close to black")]
    public Color TextDefaultColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);

    [Tooltip("Color when time beats best result - usually green")]
    public Color TextBetterColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);

    [Tooltip("Color changes from better closing to worse - usually orange")]
    public Color TextGettingToWorseColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);

    [Tooltip("Color when time worse than best result - usually red")]
    public Color TextWorseColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);

    public Mode mode { get; private set; }

    public enum Mode
    {
        Play,
        Paused,
        Stopped,
    }

    /// <summary>
    /// Stopped is set here because Play is the enum's default value. This also makes the first
    /// ResumeTimer reset the time.
    /// </summary>
    public TimerScript(){
        mode = Mode.Stopped;
    }

    void Awake(){
        timerBckgImage = GetComponent<Image>();
        rt = GetComponent<RectTransform>();
    }

    public float getTimePassed() {
        return timePassed;
    }

    /// <summary>
    /// Uses the same condition StartTimer uses to show the best time, so the result is meaningful
    /// only after StartTimer has loaded bestTime.
    /// </summary>
    public bool ShowingTimer() {
        return bestTime > 0 &&
                (GameController.instance.global.timerMode == TimerMode.OnReplays ||
                GameController.instance.global.timerMode == TimerMode.Always);
    }

    public void StartTimer(bool resetTime = true){
        if (resetTime) {
            timePassed = 0;
        }
        this.gameObject.SetActive(true);

        timerText.color = TextDefaultColor;

        bestTime = -1;
        Dictionary<string, float> bestTimes = GameController.instance.global.bestTimesLevels;
        if (GameController.instance.global.hardcore) {
            bestTimes = GameController.instance.global.bestTimesLevelsHardcore;
        }
        // TryGetValue writes 0 to bestTime when the level has no entry, and the checks below treat
        // 0 as no best time.
        bestTimes.TryGetValue(GameController.instance.getResourceLabyrinthLevelName(
            GameController.instance.currentLevelPackId, GameController.instance.currentLevelId), out bestTime);

        if (bestTime > 0 &&
            (GameController.instance.global.timerMode == TimerMode.OnReplays ||
            GameController.instance.global.timerMode == TimerMode.Always)) {
            bestTimeText.gameObject.SetActive(true);
            textSplit.gameObject.SetActive(true);
            bestTimeText.text = GetTimeString(bestTime);
            // DoubleTimeWidth makes room for the clock, the split text and the best time;
            // SingleTimeWidth fits the clock alone.
            rt.sizeDelta = new Vector2(DoubleTimeWidth, rt.sizeDelta.y);
        } else {
            bestTimeText.gameObject.SetActive(false);
            textSplit.gameObject.SetActive(false);
            rt.sizeDelta = new Vector2(SingleTimeWidth, rt.sizeDelta.y);
        }
        mode = Mode.Play;
        // The GameObject stays active in every mode, so Update keeps counting time; only the
        // background image and the clock text follow this flag. With OnReplays, the clock is shown
        // only once a best time exists.
        bool enabled = true;
        switch(GameController.instance.global.timerMode) {
        case TimerMode.Always: enabled = true; break;
        case TimerMode.Never: enabled = false; break;
        case TimerMode.OnReplays: if (bestTime <= 0) { enabled = false; } else { enabled = true; } break;
        // Any timerMode value other than the three handled here throws.
        default: throw new NotImplementedException("timerMode = " + GameController.instance.global.timerMode);
        }
        timerBckgImage.enabled = enabled;
        timerText.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// A timer in Play is left untouched, so calling this while it runs neither resets nor restarts
    /// the clock.
    /// </summary>
    public void ResumeTimer(){
        if (mode == Mode.Paused) {
            StartTimer(false);
        } else if (mode == Mode.Stopped) {
            StartTimer(true);
        }
    }

    public void PauseTimer(bool hideTimer = false) {
        // Only a running timer can pause. Hiding deactivates the object, which also stops Update.
        if (mode == Mode.Play) {
            mode = Mode.Paused;
            if (hideTimer) {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void StopTimer(bool hideTimer = true) {
        mode = Mode.Stopped;
        timePassed = 0;
        if (hideTimer) {
            this.gameObject.SetActive(false);
        }
    }

    public void Hide() {
        this.gameObject.SetActive(false);
    }

    public void Show() {
        this.gameObject.SetActive(true);
    }

    public void RocketCrashed() {
        // While the mode is Play and a best time exists, Update overwrites this colour on the next
        // frame.
        timerText.color = TextWorseColor;
    }

    void Update(){
        if (mode == Mode.Play) {
            timePassed += Time.deltaTime;
            timerText.text = GetTimeString(timePassed);

            if (bestTime > 0) {
                if (timePassed < bestTime) {
                    timerText.color = TextBetterColor;
                } else {
                    timerText.color = TextWorseColor;
                }
            }
        }
    }

    private String GetTimeString(float time) {
        // Example: 125.678 s gives 2 minutes, 5 seconds and 67 hundredths, shown as 02:05:67.
        // Minutes are not wrapped into hours.
        int minutes = (int)time / 60;
        int seconds = (int)time % 60;
        int hundredths = (int)((time * 100) % 100);

        return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, hundredths);
    }
}
