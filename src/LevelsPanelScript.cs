/*
 * Exposes a levels panel's mask rectangle and item grid as inspector-set references.
 */
using UnityEngine;

public class LevelsPanelScript : MonoBehaviour {

	public RectTransform maskRT;
	public GameObject gridWithItems;
}
