using UnityEngine;

/// <summary>
/// A trigger of a level, tagged triggerGood or triggerEvil. The first time a part of the rocket (a
/// collider with a RocketScript in its parents) enters it, it calls m_callbackOnTrigger (platforms
/// add their Trigger there), spawns the good or evil explosion by its tag, plays the trigger sound
/// and destroys its own object.
/// </summary>
public class TriggerScript : MonoBehaviour {

	public delegate void TriggerCallback();
	public TriggerCallback m_callbackOnTrigger;

	private bool triggered = false;

	void OnTriggerEnter2D(Collider2D other) {
		if (triggered || other.GetComponentInParent<RocketScript> () == null) {
			return;
		}
		triggered = true;

		if (m_callbackOnTrigger != null) {
			m_callbackOnTrigger ();
		}

		if (CompareTag (GameController.GameConstants.TAG_TRIGGER_GOOD)) {
			Instantiate (GameController.instance.triggerExplosionGoodPrefab, transform.position, Quaternion.identity);
		} else if (CompareTag (GameController.GameConstants.TAG_TRIGGER_BAD)) {
			Instantiate (GameController.instance.triggerExplosionEvilPrefab, transform.position, Quaternion.identity);
		}

		MusicManager.instance.audioTrigger.Play ();

		Destroy (gameObject);
	}
}
