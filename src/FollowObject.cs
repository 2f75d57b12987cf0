using UnityEngine;

/// <summary>
/// Moves its object to objectToFollow every frame; once that object is gone it stays where it was.
/// </summary>
public class FollowObject : MonoBehaviour {

	public GameObject objectToFollow;

	void Update () {
		if (objectToFollow != null) {
			transform.position = objectToFollow.transform.position;
		}
	}
}
