// The player's input as text commands, one a line, and what the screen shows as printed lines. Each command is
// echoed ("> frames 5"), then what it changed on the screen: every active Text that appeared or changed since the
// previous command, as "NAME: text", and "NAME (gone)" for each that went. "screen" prints the whole screen.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Commands
{
	Dictionary<string, string> shown = new Dictionary<string, string> ();

	/// <summary>
	/// Runs one command line and writes its effect to output. Returns false for a line it could not run.
	/// </summary>
	public bool Run(string line, TextWriter output)
	{
		string[] words = line.Trim ().Split ((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words [0].StartsWith ("#")) {
			return true;
		}
		output.WriteLine ("> " + string.Join (" ", words));
		bool ok;
		try {
			ok = Execute (words, output);
		} catch (System.FormatException) {
			ok = Fail (output, "bad number in: " + line.Trim ());
		} catch (System.IndexOutOfRangeException) {
			ok = Fail (output, "missing argument in: " + line.Trim ());
		}
		if (words [0] != "screen") {
			PrintChanges (output);
		}
		if (Engine.QuitRequested) {
			output.WriteLine ("(the game quit)");
		}
		output.Flush ();
		return ok;
	}

	/// <summary>
	/// Reads commands until the input ends or the game quits.
	/// </summary>
	public void RunAll(TextReader input, TextWriter output)
	{
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine ()) != null) {
			Run (line, output);
		}
	}

	bool Execute(string[] w, TextWriter output)
	{
		switch (w [0]) {
		case "frames":
			Frames (Int (w [1]));
			return true;
		case "hold":
			var keys = new List<KeyCode> ();
			foreach (string name in w [1].Split ('+')) {
				KeyCode key;
				if (!System.Enum.TryParse (name, true, out key)) {
					return Fail (output, "unknown key: " + name);
				}
				keys.Add (key);
			}
			foreach (KeyCode key in keys) {
				Engine.SetKey (key, true);
			}
			Frames (Int (w [2]));
			foreach (KeyCode key in keys) {
				Engine.SetKey (key, false);
			}
			return true;
		case "press":
			KeyCode pressed;
			if (!System.Enum.TryParse (w [1], true, out pressed)) {
				return Fail (output, "unknown key: " + w [1]);
			}
			Engine.SetKey (pressed, true);
			Frames (1);
			Engine.SetKey (pressed, false);
			Frames (1);
			return true;
		case "touch":
			// touch X Y [N] or touch X1 Y1 X2 Y2 [N]: one or two fingers held N frames, then lifted.
			int fingers = w.Length > 4 ? 2 : 1;
			var at = new Vector2[fingers];
			for (int i = 0; i < fingers; i++) {
				at [i] = new Vector2 (Float (w [1 + 2 * i]), Float (w [2 + 2 * i]));
			}
			Engine.SetTouches (at);
			Frames (w.Length > 1 + 2 * fingers ? Int (w [1 + 2 * fingers]) : 1);
			Engine.SetTouches ();
			Frames (1);
			return true;
		case "click":
			GameObject target = Find (w [1], w.Length > 2 ? Int (w [2]) : 1);
			if (target == null) {
				return Fail (output, "no active object named " + w [1]);
			}
			bool ran = false;
			HostPointer.Queue (() => ran = UIStandIn.Click (target));
			Frames (1);
			if (!ran) {
				output.WriteLine ("(nothing to click on " + w [1] + ")");
			}
			return true;
		case "slider":
			Slider slider = FindComponent<Slider> (w [1]);
			if (slider == null) {
				return Fail (output, "no active slider named " + w [1]);
			}
			float sliderValue = Float (w [2]);
			HostPointer.Queue (() => slider.value = sliderValue);
			Frames (1);
			return true;
		case "dropdown":
			Dropdown dropdown = FindComponent<Dropdown> (w [1]);
			if (dropdown == null) {
				return Fail (output, "no active dropdown named " + w [1]);
			}
			int option = Int (w [2]);
			HostPointer.Queue (() => dropdown.value = option);
			Frames (1);
			return true;
		case "screen":
			foreach (string l in Screen ()) {
				output.WriteLine (l);
			}
			return true;
		default:
			return Fail (output, "unknown command: " + w [0]);
		}
	}

	static bool Fail(TextWriter output, string message)
	{
		output.WriteLine ("error: " + message);
		return false;
	}

	static int Int(string s)
	{
		return int.Parse (s, CultureInfo.InvariantCulture);
	}

	static float Float(string s)
	{
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++) {
			Engine.Frame ();
		}
	}

	static bool Matches(GameObject go, string name)
	{
		return go.name == name || go.name == name + "(Clone)";
	}

	/// <summary>
	/// The k-th (from 1) active scene object named name (a clone's "(Clone)" may be left out).
	/// </summary>
	public static GameObject Find(string name, int k = 1)
	{
		foreach (GameObject go in Engine.SceneObjects) {
			if (go.activeInHierarchy && Matches (go, name) && --k == 0) {
				return go;
			}
		}
		return null;
	}

	static T FindComponent<T>(string name) where T : Component
	{
		foreach (GameObject go in Engine.SceneObjects) {
			if (go.activeInHierarchy && Matches (go, name) && go.GetComponent<T> () != null) {
				return go.GetComponent<T> ();
			}
		}
		return null;
	}

	static string OneLine(string s)
	{
		return s.Replace ("\r", string.Empty).Replace ("\n", " | ");
	}

	/// <summary>
	/// What the screen shows: every active Text with something in it as "NAME: text" in scene order, the sliders'
	/// and dropdowns' values, then the camera's position.
	/// </summary>
	public static List<string> Screen()
	{
		var lines = new List<string> ();
		foreach (KeyValuePair<string, string> kv in Shown ()) {
			lines.Add (kv.Key + ": " + kv.Value);
		}
		Camera cam = Camera.main;
		if (cam != null) {
			Vector3 p = cam.transform.position;
			lines.Add (string.Format (CultureInfo.InvariantCulture, "Camera: ({0:F2}, {1:F2}, {2:F2}) size {3:F2}", p.x, p.y, p.z, cam.orthographicSize));
		}
		return lines;
	}

	/// <summary>
	/// The screen's texts, keyed by name (a second one of the same name gets "#2" and so on).
	/// </summary>
	static List<KeyValuePair<string, string>> Shown()
	{
		var list = new List<KeyValuePair<string, string>> ();
		var seen = new Dictionary<string, int> ();
		foreach (GameObject go in Engine.SceneObjects) {
			if (!go.activeInHierarchy) {
				continue;
			}
			string value = null;
			Text text = go.GetComponent<Text> ();
			Slider slider = go.GetComponent<Slider> ();
			Dropdown dropdown = go.GetComponent<Dropdown> ();
			if (text != null && text.enabled && !string.IsNullOrEmpty (text.text)) {
				value = OneLine (text.text);
				Selectable owner = go.GetComponentInParent<Selectable> ();
				if (owner != null && !owner.IsInteractable ()) {
					value += " [disabled]";
				}
			} else if (slider != null && slider.enabled) {
				value = slider.value.ToString ("0.00", CultureInfo.InvariantCulture);
			} else if (dropdown != null && dropdown.enabled && dropdown.value < dropdown.options.Count) {
				value = "[" + dropdown.value + "] " + OneLine (dropdown.options [dropdown.value].text ?? string.Empty);
			}
			if (value == null) {
				continue;
			}
			string name = go.name;
			int count;
			seen.TryGetValue (name, out count);
			seen [name] = ++count;
			if (count > 1) {
				name += "#" + count;
			}
			list.Add (new KeyValuePair<string, string> (name, value));
		}
		return list;
	}

	/// <summary>
	/// Prints the texts that appeared or changed since the last time.
	/// </summary>
	void PrintChanges(TextWriter output)
	{
		var now = new Dictionary<string, string> ();
		foreach (KeyValuePair<string, string> kv in Shown ()) {
			now [kv.Key] = kv.Value;
			string before;
			if (!shown.TryGetValue (kv.Key, out before) || before != kv.Value) {
				output.WriteLine (kv.Key + ": " + kv.Value);
			}
		}
		foreach (string name in shown.Keys) {
			if (!now.ContainsKey (name)) {
				output.WriteLine (name + " (gone)");
			}
		}
		shown = now;
	}
}
