using UnityEngine;

/// <summary>
/// Plays the fireworks sound when the fireworks start. RocketScript sets audioSource right after
/// it instantiates the fireworks, before Start runs.
/// </summary>
public class FireworksAudioScript : MonoBehaviour {

	public AudioSource audioSource;

	void Start () {
		audioSource.Play ();
	}
}
