// Stand-in for the Unity engine's services: simulated Time, Input (set by the host through Engine),
// Application (data folder, language from LANG, Quit), Screen, Debug (to standard error),
// Resources (language files beside the game's assembly), TextAsset and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Time advances by a fixed 0.02 s frame scaled by timeScale, and Input works out
	/// pressed-this-frame keys and touch phases by comparing the host's set state with the previous
	/// frame's, so BeginFrame must run each frame before game code reads them; the Reset methods
	/// put the shared static state back for a new game.
	/// </summary>
	public static class Time
	{
		const float FrameLength = 0.02f;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = FrameLength;
		internal static bool s_InFixedStep;

		static double s_Time, s_RealTime;

		public static float time { get { return (float)s_Time; } }
		public static float realtimeSinceStartup { get { return (float)s_RealTime; } }
		internal static int frameCount { get; private set; }
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : FrameLength * s_TimeScale; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { if (value < 0) throw new ArgumentException("Time.timeScale can't be negative"); s_TimeScale = value; }
		}

		internal static void BeginFrame()
		{
			frameCount++;
			s_Time += (double)FrameLength * s_TimeScale;
			s_RealTime += FrameLength;
		}

		internal static void Reset()
		{
			s_Time = s_RealTime = 0;
			frameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = FrameLength;
			s_InFixedStep = false;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static HashSet<KeyCode> s_Set = new HashSet<KeyCode>(), s_Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static Vector2[] s_Fingers = new Vector2[0], s_HeldFingers = new Vector2[0];
		static List<Touch> s_Touches = new List<Touch>();
		static bool s_MouseHeld, s_MouseDown;

		internal static void SetKey(KeyCode key, bool held) { if (held) s_Set.Add(key); else s_Set.Remove(key); }
		internal static void SetTouches(Vector2[] fingers) { s_Fingers = fingers; }

		// What went down is the held state the host set against the previous frame's. A finger is Began on its
		// first frame, Stationary while held and Ended on the frame after it is lifted; the first one is also
		// mouse button 0, as on a touch screen.
		internal static void BeginFrame()
		{
			s_Down = new HashSet<KeyCode>(s_Set);
			s_Down.ExceptWith(s_Held);
			s_Held = new HashSet<KeyCode>(s_Set);
			s_Touches.Clear();
			for (int i = 0; i < Math.Max(s_Fingers.Length, s_HeldFingers.Length); i++) {
				bool held = i < s_Fingers.Length;
				TouchPhase phase = !held ? TouchPhase.Ended : i < s_HeldFingers.Length ? TouchPhase.Stationary : TouchPhase.Began;
				s_Touches.Add(new Touch { position = held ? s_Fingers[i] : s_HeldFingers[i], phase = phase });
			}
			s_MouseDown = s_Fingers.Length > 0 && s_HeldFingers.Length == 0;
			s_MouseHeld = s_Fingers.Length > 0;
			if (s_Touches.Count > 0) mousePosition = s_Touches[0].position;
			s_HeldFingers = s_Fingers;
		}

		internal static void Reset()
		{
			s_Set.Clear(); s_Held.Clear(); s_Down.Clear(); s_Touches.Clear();
			s_Fingers = s_HeldFingers = new Vector2[0];
			s_MouseHeld = s_MouseDown = false;
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool anyKeyDown { get { return s_Down.Count > 0 || s_MouseDown; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static Vector3 mousePosition { get; private set; }

		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
	}

	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { German = 15, English = 10, Russian = 30, Ukrainian = 37 }

	public static class Application
	{
		/// <summary>
		/// Always Linux here, unlike Unity, which reports the running platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Path.GetFullPath(Engine.DataPath).TrimEnd('/');
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).ToLowerInvariant();
				if (lang.StartsWith("ru")) return SystemLanguage.Russian;
				if (lang.StartsWith("uk")) return SystemLanguage.Ukrainian;
				if (lang.StartsWith("de")) return SystemLanguage.German;
				return SystemLanguage.English;
			}
		}

		/// <summary>
		/// Only prints the link to standard output here, where Unity would open it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 here, whatever the display, unlike Unity, which reports the actual
		/// screen.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		internal static void Reset() { orientation = ScreenOrientation.LandscapeLeft; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	public class TextAsset : Object
	{
		string m_Text;

		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
	}

	public static class Resources
	{
		// The build copies the game's Resources/*.xml beside its assembly.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
			// Only a TextAsset loads, and only from an .xml file, unlike Unity, which loads any
			// asset type from Resources folders.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !File.Exists(file)) return null;
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
