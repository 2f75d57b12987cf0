/*
 * Keeps the rocket's legs deployed while this trigger overlaps a collider tagged platform,
 * re-asserting that every physics step of contact, and retracts them on exit.
 */
using UnityEngine;

public class AutomaticLegsDeployScript : MonoBehaviour {

	public RocketScript rocketScript;

	void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.tag == "platform") {
			rocketScript.setLegsDeployed(true);
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if(other.gameObject.tag == "platform") {
			rocketScript.setLegsDeployed(true);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if(other.gameObject.tag == "platform") {
			rocketScript.setLegsDeployed(false);
		}
	}
}
