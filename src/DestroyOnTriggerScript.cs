using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Destroys its object (a hint) when the first of the listed triggers fires. GameController adds
/// this component and fills triggerList before Start runs.
/// </summary>
public class DestroyOnTriggerScript : MonoBehaviour {

	public List<TriggerScript> triggerList = new List<TriggerScript>();

	void Start () {
		foreach (TriggerScript trigger in triggerList) {
			if (trigger != null) {
				trigger.m_callbackOnTrigger += OnTrigger;
			}
		}
	}

	public void OnTrigger() {
		Destroy (gameObject);
	}

	/// <summary>
	/// The callback is removed from the triggers that did not fire, so they never call into a
	/// destroyed object.
	/// </summary>
	void OnDestroy() {
		foreach (TriggerScript trigger in triggerList) {
			if (trigger != null) {
				trigger.m_callbackOnTrigger -= OnTrigger;
			}
		}
	}
}
