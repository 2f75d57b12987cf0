/*
 * Shows an animated countdown of two numbers at a given position, then starts the game timer and
 * destroys its own object. StartTimer321 stores the canvas script and the stopTimeScale flag in
 * fields that the coroutine reads later. All timing uses Time.realtimeSinceStartup, so the delay
 * and the animation follow real time whatever the time scale is. When stopTimeScale is true, the
 * loaded level and the rocket are switched off for the countdown and switched back on only if the
 * play screen is still current.
 */
using UnityEngine;
using System.Collections;

public class TimerBlockyNumbers : MonoBehaviour 
{
    public GameObject numberOneObj;
    public GameObject numberTwoObj;
    public GameObject numberThreeObj;

    private ToolCanvasScript toolCanvasScript;
    private bool stopTimeScale;

    public void StartTimer321(Vector3 position, ToolCanvasScript toolCanvasScript, bool stopTimeScale, float delay)
    {
        this.toolCanvasScript = toolCanvasScript;
        this.stopTimeScale = stopTimeScale;

        // The whole animation lasts 0.65 seconds and is split between the two numbers.
        StartCoroutine(timer321Coroutine(0.65f, position, delay));
    }

    IEnumerator timer321Coroutine(float timeDuration, Vector2 position, float delay)
    {
        // Delay
        float timeElapsed = 0f;
        float timeSinceStartup = Time.realtimeSinceStartup;
        // Waits delay real seconds; a delay of zero or less skips the loop without waiting a
        // frame.
        while(timeElapsed < delay)
        {
            timeElapsed = Time.realtimeSinceStartup - timeSinceStartup;
            yield return null;
        }

        if (stopTimeScale)
            toolCanvasScript.setLoadedLevelAndRocketActive(false);

        //Animate
        float amountOfNumberObjects = 2;        
        // With 0.65 s and two numbers, each number gets 0.325 s, and this value marks when the
        // second beep plays.
        float timeFor1second = timeDuration / amountOfNumberObjects;

        gameObject.transform.position = position;

        // The loop below only ever deactivates numberThreeObj, so the numbers shown are two and
        // then one.
        numberOneObj.SetActive(false);
        numberTwoObj.SetActive(false);

        // Audio variables
        bool clickedAudioOne = false;
        bool clickedAudioTwo = false;

        timeElapsed = 0f;
        timeSinceStartup = Time.realtimeSinceStartup;

        do
        {
            timeElapsed = Time.realtimeSinceStartup - timeSinceStartup;

            // Runs from 0 to 1 over the whole animation.
            float normalisedTime = Mathf.Clamp(timeElapsed / timeDuration, 0f, 1f);

            // Get the current number based on the normalised time
            GameObject currentNumber = numberOneObj;
            float normalizedNumberTime = normalisedTime / (1f / amountOfNumberObjects);
            // Number two shows while normalisedTime is at most 0.5, and number one after that. At
            // 0.4 s, normalisedTime is about 0.615, so number one shows with normalizedNumberTime
            // of about 0.23.
            if (normalisedTime <= ((1f / amountOfNumberObjects)))
            {
                numberThreeObj.SetActive(false);
                numberTwoObj.SetActive(true);

                currentNumber = numberTwoObj;
                normalizedNumberTime = normalisedTime / (1f / amountOfNumberObjects);
            }
            else
            {
                // Show the number one
                numberOneObj.SetActive(true);
                numberTwoObj.SetActive(false);
                numberThreeObj.SetActive(false);

                currentNumber = numberOneObj;
                normalizedNumberTime = (normalisedTime - (1f / amountOfNumberObjects)) / (1f / amountOfNumberObjects);
            }

            // Make the current number grow, and after half time, start to fade it
            float scale = Mathf.Lerp(0.5f, 1.1f, normalizedNumberTime);
            // Each number grows from scale 0.5 to 1.1 over its own share of the time.
            currentNumber.transform.localScale = new Vector3(scale, scale, scale); 

            float normalizedTimeToStartFade = 0.5f;
            // The fade covers the second half of each number's time; at normalizedNumberTime 0.75
            // the alpha is 0.5.
            if (normalizedNumberTime >= normalizedTimeToStartFade)
            {
                float alpha = Mathf.Lerp(1, 0, (normalizedNumberTime - normalizedTimeToStartFade) / (1-normalizedTimeToStartFade));

                // Change the material
                Color newColor = new Color(1f, 1f, 1f, alpha);
                // Reading .material gives this renderer its own material instance, so only this
                // number's color changes.
                currentNumber.GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", newColor);
            }         

            //Play audio at different points
            if (!clickedAudioOne)
            {
                // The first beep plays on the first frame, and the second plays once elapsed time
                // reaches the switch to number one.
                clickedAudioOne = true;
                MusicManager.instance.audioCountdown.Play();
            }

            if (!clickedAudioTwo)
            {
                if (timeElapsed >= timeFor1second)
                {
                    clickedAudioTwo = true;
                    MusicManager.instance.audioCountdown.Play();
                }
            }

            // The do-while body runs once more after time is up, so the last frame draws number
            // one at full scale with alpha 0.
            yield return null;
        } while (timeElapsed < timeDuration);

        // The level is reactivated only if the player is still on the play screen.
        if (stopTimeScale && GameController.instance.currentScreen == ScreenType.PlayScreen)
            toolCanvasScript.setLoadedLevelAndRocketActive(true);

        GameController.instance.Timer.StartTimer(true);

        // The timer is started and then paused at once if the player left the play screen during
        // the countdown.
        if (GameController.instance.currentScreen != ScreenType.PlayScreen)
            GameController.instance.Timer.PauseTimer(true);

        // Destroying the object is the final step and ends this coroutine with it.
        Destroy(gameObject);
    }
}
