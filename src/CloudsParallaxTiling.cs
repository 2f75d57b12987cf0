/*
 * Tiles a particle-system cloud strip sideways around an orthographic camera. The strip's width is
 * particle lifetime times start speed, and it spans from one width left of its position up to its
 * position. Each frame, if the camera view reaches past an edge that has no neighbour, the strip
 * clones itself one width over and links the clone back to itself. If the view leaves the strip
 * entirely, the strip destroys itself.
 */
using UnityEngine;

public class CloudsParallaxTiling : MonoBehaviour {

	public Camera cam;

	public float cloudsWidth;

	public GameObject leftBuddy;
	public GameObject rightBuddy;

	// Use this for initialization
	void Start () {
		ParticleSystem ps = gameObject.GetComponent<ParticleSystem> ();

		cloudsWidth = ps.startLifetime * ps.startSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		// Half the visible width: orthographicSize is half the view height, and multiplying by
		// width over height scales it to the horizontal extent.
		float camWidhtSize = (cam.orthographicSize * Screen.width) / Screen.height;

		float rightCloudPosition = gameObject.transform.position.x;
		float leftCloudPosition = gameObject.transform.position.x - cloudsWidth;

		if (cam.transform.position.x + camWidhtSize > rightCloudPosition && rightBuddy == null) {
			rightBuddy = Instantiate (gameObject, transform.position + new Vector3 (cloudsWidth, 0, 0), transform.rotation);

			CloudsParallaxTiling rightCPT = rightBuddy.GetComponent<CloudsParallaxTiling> ();
			rightCPT.cam = cam;
			rightCPT.leftBuddy = gameObject;

			rightBuddy.transform.parent = transform.parent;
		} else if (cam.transform.position.x - camWidhtSize < leftCloudPosition && leftBuddy == null){
			leftBuddy = Instantiate (gameObject, transform.position + new Vector3 (-cloudsWidth, 0, 0), transform.rotation);

			CloudsParallaxTiling leftCPT = leftBuddy.GetComponent<CloudsParallaxTiling> ();
			leftCPT.cam = cam;
			leftCPT.rightBuddy = gameObject;
			leftBuddy.transform.parent = transform.parent;
		}
			
		if (cam.transform.position.x - camWidhtSize > rightCloudPosition || cam.transform.position.x + camWidhtSize < leftCloudPosition) {
			Destroy (gameObject);
		}
	}
}
