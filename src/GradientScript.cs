using UnityEngine;

/// <summary>
/// Only holds a material reference set in the Inspector.
/// </summary>
public class GradientScript : MonoBehaviour {

	public Material yourGradientMaterial;

	// Use this for initialization
	void Start () {
	}
}
