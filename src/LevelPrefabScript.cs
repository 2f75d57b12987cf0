/*
 * Holds references to a level's rocket position and landing site objects.
 */
using UnityEngine;

public class LevelPrefabScript : MonoBehaviour
{
    public GameObject RocketPosition;
    public GameObject LandingSite;
}
