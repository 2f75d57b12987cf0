// Rules of the small UI pieces: TimerScript, LevelListItemScript, HintScript, Toast and MessageText.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests of the small UI pieces. They drive Unity only by stepping frames, and each frame advances
/// game time by 0.02 s: ten frames give the timer 0.2 s.
/// </summary>
public class RuleUiTests
{
	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			Engine.Frame ();
		}
	}

	/// <summary>
	/// Sets the mode and the hardcore flag before starting the timer, because StartTimer reads them
	/// to decide what to show.
	/// </summary>
	static TimerScript StartTimer(Game g, TimerMode mode, bool hardcore = false)
	{
		g.Global.timerMode = mode;
		g.Global.hardcore = hardcore;
		g.Controller.Timer.StartTimer ();
		return g.Controller.Timer;
	}

	[Fact]
	public void TimerShowsByModeAndBestTime()
	{
		using (var g = new Game ()) {
			g.Controller.currentLevelPackId = 1;
			g.Controller.currentLevelId = 2;
			// The key is the pack and level ids as two digits each, so pack 1 and level 2 give
			// 01-02.
			g.Global.bestTimesLevels ["01-02"] = 65.5f;
			TimerScript t = StartTimer (g, TimerMode.Always);
			Assert.True (t.timerText.gameObject.activeSelf && t.GetComponent<Image> ().enabled);
			Assert.True (t.bestTimeText.gameObject.activeSelf && t.textSplit.gameObject.activeSelf);
			// 65.5 s is shown as minutes, seconds and hundredths: 01:05:50.
			Assert.Equal ("01:05:50", t.bestTimeText.text);
			// With a best time shown the panel is 160 wide; without one it shrinks to 85, as the
			// hardcore case below shows.
			Assert.Equal (160, t.GetComponent<RectTransform> ().sizeDelta.x);

			t = StartTimer (g, TimerMode.OnReplays);
			Assert.True (t.timerText.gameObject.activeSelf && t.bestTimeText.gameObject.activeSelf);

			t = StartTimer (g, TimerMode.Never);
			Assert.False (t.timerText.gameObject.activeSelf || t.GetComponent<Image> ().enabled || t.bestTimeText.gameObject.activeSelf);

			// Hardcore has no record here: a first play.
			t = StartTimer (g, TimerMode.OnReplays, true);
			Assert.False (t.timerText.gameObject.activeSelf || t.GetComponent<Image> ().enabled || t.bestTimeText.gameObject.activeSelf);
			Assert.Equal (85, t.GetComponent<RectTransform> ().sizeDelta.x);

			t = StartTimer (g, TimerMode.Always, true);
			Assert.True (t.timerText.gameObject.activeSelf && !t.bestTimeText.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// With no best time the colour stays the default. Against a 1 s best, 0.2 s shows the better
	/// colour and 1.1 s shows the worse one.
	/// </summary>
	[Fact]
	public void TimerColourComparesWithBestAndPauseKeepsTheTime()
	{
		using (var g = new Game ()) {
			g.Controller.currentLevelPackId = 1;
			g.Controller.currentLevelId = 2;
			TimerScript t = StartTimer (g, TimerMode.Always);
			Frames (10);
			Assert.Equal (t.TextDefaultColor, t.timerText.color);
			Assert.Equal (0.2f, t.getTimePassed (), 3);

			// The 10 frames spent paused are not counted, so 20 running frames give 0.4 s.
			t.PauseTimer ();
			Frames (10);
			t.ResumeTimer ();
			Frames (10);
			Assert.Equal (0.4f, t.getTimePassed (), 3);
			// Stopping hides the timer and clears the time; ResumeTimer after a stop does not
			// bring it back.
			t.StopTimer ();
			Assert.False (t.gameObject.activeSelf);
			t.ResumeTimer ();
			Assert.Equal (0f, t.getTimePassed ());

			g.Global.bestTimesLevels ["01-02"] = 1f;
			t.StartTimer ();
			Frames (10);
			Assert.Equal (t.TextBetterColor, t.timerText.color);
			Assert.StartsWith ("00:00:", t.timerText.text);
			// Ten frames plus 45 more make 1.1 s, which is past the 1 s best.
			Frames (45);
			Assert.Equal (t.TextWorseColor, t.timerText.color);
			Assert.StartsWith ("00:01:", t.timerText.text);

			t.StartTimer ();
			// A crash shows the worse colour at once, even with no time passed.
			t.RocketCrashed ();
			Assert.Equal (t.TextWorseColor, t.timerText.color);
		}
	}

	[Fact]
	public void LevelListItemShowsNameAndTimeButNoDifficultyAndLockedItemsOnlyToast()
	{
		using (var g = new Game ()) {
			LevelListItemScript prefab = g.Controller.ToolCanvas.prefabLevelListItem;
			g.Global.timerMode = TimerMode.Always;
			LevelListItemScript done = Object.Instantiate (prefab);
			// The last argument is the number shown before the quoted name. 125.37 s is shown as
			// 02:05:37 after the best-time label.
			done.set (3, 1, 9f, 125.37f, string.Empty, "Castle", true, 4);
			Assert.Equal ("4 - \"Castle\"", done.text1.text);
			Assert.Equal (L.bestTime + " 02:05:37", done.text2.text);
			Assert.Same (prefab.blackWithWhiteBorderSprite, done.bckgImage.sprite);
			Assert.Equal (prefab.whiteLevelCompletedTextColor, done.text1.color);

			g.Global.timerMode = TimerMode.OnReplays;
			LevelListItemScript open = Object.Instantiate (prefab);
			// With no name only the number is shown. Under OnReplays this item shows no time.
			open.set (16, 1, 1f, 125.37f, string.Empty, string.Empty, true, 2);
			Assert.Equal ("2", open.text1.text);
			Assert.Equal (string.Empty, open.text2.text);
			int clicked = 0;
			// Packing both callback arguments into one int shows them together: pack 1 and id 16
			// give 116.
			open.m_callbackSingleClick = (pack, id) => clicked = pack * 100 + id;
			PointerEventData click = new PointerEventData (EventSystem.current) { clickCount = 1 };
			open.OnPointerClick (click);
			Assert.Equal (116, clicked);
			clicked = 0;
			// A second click on the same item does not call the callback again.
			open.OnPointerClick (click);
			Assert.Equal (0, clicked);

			LevelListItemScript locked = Object.Instantiate (prefab);
			locked.set (2, 1, 5f, -1f, string.Empty, "Bucket", false, 3);
			Assert.Equal (string.Empty, locked.text2.text);
			Assert.Same (prefab.usualWhiteBckgSprite, locked.bckgImage.sprite);
			Assert.Equal (prefab.disabledGrayTextColor, locked.text1.color);
			Assert.False (locked.GetComponent<Button> ().interactable);
			locked.m_callbackSingleClick = (pack, id) => clicked = 1;
			// A locked item does not call the callback; it only shows a toast asking for earlier
			// levels to be completed.
			locked.OnPointerClick (new PointerEventData (EventSystem.current) { clickCount = 1 });
			Assert.Equal (0, clicked);
			Assert.Equal (L.completeEarlierLevels, g.Controller.toast.text.text);
		}
	}

	[Fact]
	public void HintArrowSitsJustOutsideTheBackgroundOnItsSide()
	{
		using (var g = new Game ()) {
			HintScript h = Object.Instantiate (g.Controller.UIHintPrefab).GetComponent<HintScript> ();
			// Background 300x120, arrow 40 long: half size + 20 + 5.
			var cases = new[] {
				(HintScript.ArrowPosition.Bottom, new Vector2 (0, -85), 270f),
				(HintScript.ArrowPosition.Left, new Vector2 (-175, 0), 180f),
				(HintScript.ArrowPosition.Top, new Vector2 (0, 85), 90f),
				(HintScript.ArrowPosition.Right, new Vector2 (175, 0), 0f),
			};
			foreach (var c in cases) {
				h.SetArrowPosition (c.Item1);
				Assert.Equal (c.Item2, h.arrowRT.anchoredPosition);
				Assert.Equal (c.Item3, h.arrowRT.rotation.eulerAngles.z, 2);
			}
			// Doubling the arrow's scale doubles its half length from 20 to 40, so the right
			// offset becomes 150 + 40 + 5 = 195.
			h.arrowRT.localScale = new Vector3 (2, 2, 1);
			h.SetArrowPosition (HintScript.ArrowPosition.Right);
			Assert.Equal (new Vector2 (195, 0), h.arrowRT.anchoredPosition);

			// SetType sets both the text and its colour.
			h.SetType (HintScript.Type.Bad);
			Assert.Equal (L.hintTriggerBadStr, h.text.text);
			Assert.Equal (h.badColor, h.text.color);
			h.SetType (HintScript.Type.Good);
			Assert.Equal (L.hintTriggerGoodStr, h.text.text);
			Assert.Equal (h.goodColor, h.text.color);
		}
	}

	[Fact]
	public void ToastAppendsAndFadesOverItsLastSecondOnRealTimeWhenAsked()
	{
		using (var g = new Game ()) {
			Text text = g.Controller.toast.text;
			Image background = g.Controller.toast.GetComponent<Image> ();
			// Keeps the full opacity values so the fade can be measured as a fraction of them.
			Toast.Show ("a");
			float full = background.color.a, textFull = text.color.a;
			Toast.ShowAppend ("b", 2f);
			Assert.Equal ("a\nb", text.text);
			// At 0.02 s per frame, 99 frames (1.98 s) still show full opacity. At 125 frames (2.5
			// s) both the background and the text are at half.
			Frames (99);
			Assert.Equal (full, background.color.a);
			Frames (26);
			Assert.Equal (full * 0.5f, background.color.a, 2);
			Assert.Equal (textFull * 0.5f, text.color.a, 2);
			// Hidden, the toast keeps its time left.
			Toast.Hide (true);
			Assert.Equal (0f, text.color.a);
			Frames (30);
			Toast.Unhide ();
			Assert.Equal (textFull * 0.5f, text.color.a, 2);
			// 26 more frames after unhiding take the toast past its end; it clears its text and
			// becomes fully transparent.
			Frames (26);
			Assert.Equal (0f, background.color.a);
			Assert.Equal (string.Empty, text.text);
			// A new append on an ended toast starts fresh instead of adding to the cleared text.
			Toast.ShowAppend ("c", 1f);
			Assert.Equal ("c", text.text);
			Assert.Equal (full, background.color.a);
			Toast.Hide (false);
			Frames (1);
			Assert.Equal (string.Empty, text.text);

			// Paused game: only the coroutine toast fades, on real time.
			Time.timeScale = 0;
			// With timeScale at 0, a toast on scaled time never runs out, even after 60 frames.
			Toast.Show ("paused", 0.1f);
			Frames (60);
			Assert.Equal ("paused", text.text);
			// The last argument asks for a real-time coroutine: 15 frames (0.3 s) are enough to
			// remove it.
			Toast.Show ("paused", 0.1f, 0.1f, true);
			Frames (15);
			Assert.Equal (string.Empty, text.text);
			Toast.Show ("hidden", 5f, 1f, true);
			Toast.Hide (false);
			Frames (2);
			Assert.Equal (0f, background.color.a);
		}
	}

	/// <summary>
	/// MessageText and Toast are reached through static calls, which must find the copies made
	/// after the old objects are destroyed.
	/// </summary>
	[Fact]
	public void MessageTextAndToastOfANewSceneTakeOverFromDestroyedOnes()
	{
		using (var g = new Game ()) {
			foreach (GameObject old in new[] { MessageText.selfObj, g.Controller.toast.gameObject }) {
				old.SetActive (false);
				GameObject fresh = Object.Instantiate (old);
				Object.Destroy (old);
				// Object.Destroy takes effect only at the end of the frame, so one frame must pass
				// before the copy is switched on.
				Frames (1);
				fresh.SetActive (true);
			}
			MessageText.Show ("again");
			Toast.Show ("again");
			Assert.Equal ("again", Object.FindObjectOfType<MessageText> ().text.text);
			Assert.Equal ("again", Object.FindObjectOfType<Toast> ().text.text);
		}
	}
}
