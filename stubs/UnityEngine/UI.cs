// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Slider, Dropdown, InputField,
// LayoutElement; UnityEngine: Canvas, CanvasGroup) and UnityEngine.Events (UnityEvent, UnityAction): data holders
// with working events. UnityEvent keeps runtime listeners and the persistent calls the scene file would hold
// (AddPersistentListener, for the host); UIStandIn.Click is the host's and tests' way of clicking an object.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	// One call wired in the scene: a method by name on the target, with an optional fixed argument.
	public class PersistentCall {
		public Object target;
		public string methodName;
		public object argument;

		internal void Invoke(object eventArgument, bool hasEventArgument) {
			if (target == null) return;
			MethodInfo none = null, withArgument = null, withEvent = null;
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (m.Name != methodName) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none = none ?? m;
				if (ps.Length != 1) continue;
				if (argument != null && Fits(argument, ps[0].ParameterType)) withArgument = withArgument ?? m;
				if (hasEventArgument && Fits(eventArgument, ps[0].ParameterType)) withEvent = withEvent ?? m;
			}
			try {
				if (argument != null && withArgument != null) {
					withArgument.Invoke(target, new[] { Convert(argument, withArgument) });
				} else if (argument == null && withEvent != null) {
					withEvent.Invoke(target, new[] { Convert(eventArgument, withEvent) });
				} else if (argument == null && none != null) {
					none.Invoke(target, null);
				} else {
					Debug.LogError("UnityEvent: no method " + methodName + " on " + target.GetType().Name + " fits the call");
				}
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		static bool Fits(object value, Type type) {
			if (value == null) return !type.IsValueType;
			return type.IsInstanceOfType(value) || (type.IsPrimitive && value is IConvertible && value.GetType().IsPrimitive);
		}

		static object Convert(object value, MethodInfo m) {
			Type type = m.GetParameters()[0].ParameterType;
			return value == null || type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type);
		}
	}

	public abstract class UnityEventBase {
		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();


		// The host's stand-in for the scene file's wiring; Instantiate re-points targets inside the clone.
		public void AddPersistentListener(Object target, string methodName, object argument = null) {
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		protected void InvokePersistent(object eventArgument, bool hasEventArgument) {
			foreach (PersistentCall call in m_PersistentCalls.ToArray()) {
				call.Invoke(eventArgument, hasEventArgument);
			}
		}
	}

	public class UnityEvent : UnityEventBase {
		[NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }

		public void Invoke() {
			InvokePersistent(null, false);
			foreach (UnityAction call in m_Calls.ToArray()) {
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase {
		[NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void RemoveAllListeners() { m_Calls.Clear(); }

		public void Invoke(T0 arg0) {
			InvokePersistent(arg0, true);
			foreach (UnityAction<T0> call in m_Calls.ToArray()) {
				call(arg0);
			}
		}
	}
}

namespace UnityEngine {
	public class Canvas : Behaviour {
		public float scaleFactor = 1f;
	}

	public class CanvasGroup : Component {
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
	}

	public class MaskableGraphic : Graphic {
	}

	public class Text : MaskableGraphic {
		public string text = string.Empty;
	}

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }

		public Sprite sprite;
		public Type type;
	}

	public class Selectable : MonoBehaviour {
		public bool interactable = true;

		// Interactable itself and allowed by the canvas groups above it (up to one that ignores its parents).
		public bool IsInteractable() {
			if (!interactable) return false;
			for (Transform t = transform; t != null; t = t.parent) {
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) {
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler {
		public UnityEvent onClick = new UnityEvent();

		public void OnPointerClick(PointerEventData eventData) {
			if (isActiveAndEnabled && IsInteractable()) {
				onClick.Invoke();
			}
		}
	}

	public class Slider : Selectable {
		public float minValue;
		public float maxValue = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float m_Value;

		// Clamped; onValueChanged fires when the value changes.
		public float value {
			get { return m_Value; }
			set {
				float v = Mathf.Clamp(value, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable {
		public class OptionData {
			public string text;

			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		public List<OptionData> options = new List<OptionData>();
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();
		public Text captionText;
		int m_Value;

		// Kept within the options (ignored while there are none); the caption shows the chosen option and
		// onValueChanged fires when it changes.
		public int value {
			get { return m_Value; }
			set {
				if (value == m_Value || options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, options.Count - 1);
				if (captionText != null) captionText.text = options[m_Value].text;
				onValueChanged.Invoke(m_Value);
			}
		}
	}

	public class InputField : Selectable {
		public string text = string.Empty;
	}

	public class LayoutElement : MonoBehaviour {
		public float minHeight = -1f;
	}

	// The host's and tests' control surface for pointer clicks.
	public static class UIStandIn {
		// Clicks an active object as the event system would: the click goes to the first object, from go up its
		// parents, that has an active click handler, unless a canvas group above blocks raycasts. A Button there
		// invokes onClick when interactable; every other IPointerClickHandler on it gets OnPointerClick with
		// clickCount 1. Returns whether anything ran; an exception is logged, as the event system does.
		public static bool Click(GameObject go) {
			if (go == null || !go.activeInHierarchy || !ReachesRaycasts(go)) return false;
			for (Transform t = go.transform; t != null; t = t.parent) {
				List<IPointerClickHandler> handlers = new List<IPointerClickHandler>();
				foreach (IPointerClickHandler h in t.GetComponents<IPointerClickHandler>()) {
					Behaviour b = h as Behaviour;
					if (b == null || b.isActiveAndEnabled) handlers.Add(h);
				}
				if (handlers.Count == 0) continue;
				bool ran = false;
				foreach (IPointerClickHandler h in handlers) {
					Button button = h as Button;
					if (button != null && !button.IsInteractable()) continue;
					ran = true;
					try {
						h.OnPointerClick(new PointerEventData(EventSystem.current) { clickCount = 1 });
					} catch (Exception e) {
						Debug.LogError("Exception in " + h.GetType().Name + ".OnPointerClick: " + e);
					}
				}
				return ran;
			}
			return false;
		}

		static bool ReachesRaycasts(GameObject go) {
			for (Transform t = go.transform; t != null; t = t.parent) {
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) {
					if (!g.blocksRaycasts) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}
	}
}
