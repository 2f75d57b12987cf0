using UnityEngine;

/// <summary>
/// A cannon's muzzle flash. Activate shows flashHolder (a child, so this Update keeps running) for
/// flashTime seconds, then hides it. A new Activate restarts the time.
/// </summary>
public class MuzzleFlash : MonoBehaviour {

	public GameObject flashHolder;
	public float flashTime = 0.05f;

	private float hideTime;

	void Awake () {
		flashHolder.SetActive (false);
	}

	public void Activate() {
		flashHolder.SetActive (true);
		hideTime = Time.time + flashTime;
	}

	void Update () {
		if (flashHolder.activeSelf && Time.time >= hideTime) {
			flashHolder.SetActive (false);
		}
	}
}
