using UnityEngine;

/// <summary>
/// On the landing pad (GameController.landingPSprefab), beside its trigger BoxCollider2D. Turns the
/// rocket's landing progress bar on when the first solid part of the rocket enters the pad and off
/// when the last one leaves. Triggers of the rocket (the legs sensor) are not parts it stands on.
/// </summary>
public class LandingPadTriggerScript : MonoBehaviour {

	private int rocketPartsInside = 0;

	void OnTriggerEnter2D(Collider2D other) {
		RocketScript rocketScript = other.GetComponentInParent<RocketScript> ();
		if (rocketScript == null || other.isTrigger) {
			return;
		}
		rocketPartsInside++;
		// Each call restarts the landing countdown, so only the first part in starts it.
		if (rocketPartsInside == 1) {
			rocketScript.TriggerLandingProgressBar (true);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		RocketScript rocketScript = other.GetComponentInParent<RocketScript> ();
		if (rocketScript == null || other.isTrigger || rocketPartsInside == 0) {
			return;
		}
		rocketPartsInside--;
		if (rocketPartsInside == 0) {
			rocketScript.TriggerLandingProgressBar (false);
		}
	}
}
