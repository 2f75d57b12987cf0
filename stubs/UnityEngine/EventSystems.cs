// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, PointerEventData, RaycastResult, click handler):
// there is no layout to hit, so RaycastAll finds nothing; clicks come from UIStandIn.Click.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler {
	}

	public interface IPointerClickHandler : IEventSystemHandler {
		void OnPointerClick(PointerEventData eventData);
	}

	public class BaseEventData {
		public EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData {
		public Vector2 position;
		public int clickCount;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}

	public class EventSystem : MonoBehaviour {
		static EventSystem s_Current;

		// The last one enabled; when there is none, one is made on demand.
		public static EventSystem current {
			get {
				if (s_Current == null) {
					s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				}
				return s_Current;
			}
			set { s_Current = value; }
		}

		void OnEnable() { s_Current = this; }

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
		}
	}
}
