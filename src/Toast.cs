/*
 * Shows one on-screen message panel whose state is all static, so any code can call Show or
 * ShowAppend. The first Toast to wake binds its Text and its first two child Images and records
 * their starting alphas. Show restores full alpha and sets a countdown of full-alpha time plus
 * fade time. Update, or a coroutine driven by real time when requested, counts it down and scales
 * alpha linearly to zero during the last fade seconds, then clears the text. Hide either ends the
 * countdown or makes the panel invisible and pauses it until Unhide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
	public static float timeWithFullAlphaDefault = 2f;

	public static float timeForFadeDefault = 1f;

	public static float timeWithFullAlpha;

	public static float timeForFade;

	public Text text;

	private static Text textObj;

	private static float timeLeft;

	private static bool hidden;

	private static Image[] imgComponents;

	private static float initialBckgAlpha = 1f;

	/// <summary>
	/// This is only a starting value; init replaces it with the second Image's own alpha.
	/// </summary>
	private static float initialBckg2Alpha = 40f / 255f;

	private static float initialTextAlpha = 1f;

	private static Toast selfScript;

	private static GameObject selfObj;

	private static bool initialized;

	/// <summary>
	/// When true, Update skips the countdown and the coroutine advances it with
	/// realtimeSinceStartup, so it still runs when Time.timeScale is 0.
	/// </summary>
	private static bool updateInCoroutine;

	private void Awake()
	{
		init();
	}

	public void init()
	{
		// State is static, so only the first Toast that wakes is bound; later instances leave it
		// unchanged while that one lives.
		if (!initialized || selfObj == null)
		{
			imgComponents = GetComponentsInChildren<Image>();
			textObj = text;
			selfObj = base.gameObject;
			selfScript = this;
			// Indexes 0 and 1 require at least two Image components under this object.
			initialBckgAlpha = imgComponents[0].color.a;
			initialBckg2Alpha = imgComponents[1].color.a;
			initialTextAlpha = text.color.a;
			initialized = true;
		}
	}

	private void Update()
	{
		if (!updateInCoroutine)
		{
			UpdateMethod(Time.deltaTime);
		}
	}

	private void UpdateMethod(float deltaTime)
	{
		if (!hidden)
		{
			timeLeft -= deltaTime;
			// Example: Show with 3 s at full alpha and a 1 s fade gives timeLeft 4. Alpha stays
			// full until timeLeft drops below 1, and at 0.5 every alpha is half its starting
			// value.
			if (timeLeft < timeForFade)
			{
				float alphaRatio = timeLeft / timeForFade;
				if (alphaRatio < 0f)
				{
					alphaRatio = 0f;
				}
				imgComponents[0].color = new Color(imgComponents[0].color.r, imgComponents[0].color.g, imgComponents[0].color.b, initialBckgAlpha * alphaRatio);
				imgComponents[1].color = new Color(imgComponents[1].color.r, imgComponents[1].color.g, imgComponents[1].color.b, initialBckg2Alpha * alphaRatio);
				text.color = new Color(text.color.r, text.color.g, text.color.b, initialTextAlpha * alphaRatio);
				// Clearing the text makes the next ShowAppend start a new message instead of
				// appending to one that has faded out.
				if (timeLeft <= 0f)
				{
					textObj.text = string.Empty;
				}
			}
		}
	}

	private void StartUpdateCoroutine()
	{
		StartCoroutine(UpdateCoroutine());
	}

	private IEnumerator UpdateCoroutine()
	{
		float prevTime = Time.realtimeSinceStartup;
		while (timeLeft > 0)
		{
			float elapsed = Time.realtimeSinceStartup - prevTime;
			UpdateMethod(elapsed);
			prevTime = Time.realtimeSinceStartup;
			yield return null;
		}
		// A Hide that cut the time left to zero stopped the loop before the fade; this last pass
		// clears the toast.
		UpdateMethod(0f);
	}

	/// <summary>
	/// Acts only while a message is counting down. With abilityToUnhide false, the next update
	/// finishes the fade and clears the text; with true, the panel goes transparent and the
	/// countdown pauses, because UpdateMethod skips while hidden.
	/// </summary>
	public static void Hide(bool abilityToUnhide)
	{
		if (timeLeft > 0f)
		{
			if (!abilityToUnhide)
			{
				timeLeft = 0f;
			}
			else
			{
				hidden = true;
				imgComponents[0].color = new Color(imgComponents[0].color.r, imgComponents[0].color.g, imgComponents[0].color.b, 0f);
				imgComponents[1].color = new Color(imgComponents[1].color.r, imgComponents[1].color.g, imgComponents[1].color.b, 0f);
				textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, 0f);
			}
		}
	}

	public static void Unhide()
	{
		if (hidden)
		{
			hidden = false;
			// During the full-alpha phase the ratio is over 1, so it is capped at full alpha.
			float alphaRatio = Mathf.Min(timeLeft / timeForFade, 1f);
			imgComponents[0].color = new Color(imgComponents[0].color.r, imgComponents[0].color.g, imgComponents[0].color.b, initialBckgAlpha * alphaRatio);
			imgComponents[1].color = new Color(imgComponents[1].color.r, imgComponents[1].color.g, imgComponents[1].color.b, initialBckg2Alpha * alphaRatio);
			textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, initialTextAlpha * alphaRatio);
		}
	}

	public static void ShowAppend(string message, float timeWithFullAlphaCustom, bool _updateInCoroutine = false)
	{
		// Adds the message below the current text; when the text is empty the message stands
		// alone, with no leading newline.
		string text = textObj.text + "\n" + message;
		if (textObj.text == string.Empty)
		{
			text = message;
		}
		Show(text, timeWithFullAlphaCustom, timeForFadeDefault, _updateInCoroutine);
	}

	public static void Show(string message)
	{
		Show(message, timeWithFullAlphaDefault);
	}

	public static void Show(string message, float timeWithFullAlphaCustom)
	{
		Show(message, timeWithFullAlphaCustom, timeForFadeDefault, false);
	}

	public static void Show(string message, float timeWithFullAlphaCustom, float timeForFadeCustom, bool _updateInCoroutine)
	{
		if (initialized)
		{
			// Clears any paused state so the new countdown runs.
			Unhide();
			textObj.text = message;
			if (!selfObj.activeSelf)
			{
				selfObj.SetActive(value: true);
			}
			imgComponents[0].color = new Color(imgComponents[0].color.r, imgComponents[0].color.g, imgComponents[0].color.b, initialBckgAlpha);
			imgComponents[1].color = new Color(imgComponents[1].color.r, imgComponents[1].color.g, imgComponents[1].color.b, initialBckg2Alpha);
			textObj.color = new Color(textObj.color.r, textObj.color.g, textObj.color.b, initialTextAlpha);
			timeWithFullAlpha = timeWithFullAlphaCustom;
			timeForFade = timeForFadeCustom;
			// Example: ShowAppend(message, 10f) uses the default 1 s fade, giving 11 s before the
			// text clears.
			timeLeft = timeWithFullAlpha + timeForFade;
			updateInCoroutine = _updateInCoroutine;
			// One update at a time: a fade still running would count the time down again.
			selfScript.StopAllCoroutines();
			if (_updateInCoroutine)
			{
				selfScript.StartUpdateCoroutine();
			}
		}
		else
		{
			// Messages sent before any Toast has woken are dropped and only logged.
			Debug.Log("Toast is not initialized");
		}
	}
}
