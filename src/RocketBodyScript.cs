/*
 * Breaks the rocket body through ReplaceRocketBodyWithPieces on collision, unless the rocket has
 * already exploded. Any object not tagged rocketLeg breaks it at once. Each leg object is let
 * through on its first contact and breaks the body on any later one, because the list of legs that
 * have already touched is never cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketBodyScript : MonoBehaviour
{
    public RocketScript rocketScript;
    private List<GameObject> listOfCollidedLegs = new List<GameObject>();

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (!rocketScript.isRocketExploded)
        {
            if (coll.gameObject.tag != "rocketLeg")
            {
                rocketScript.ReplaceRocketBodyWithPieces();
            }
            else if (listOfCollidedLegs.Contains(coll.gameObject))
            {
                rocketScript.ReplaceRocketBodyWithPieces();
            }
            else
            {
                listOfCollidedLegs.Add(coll.gameObject);
            }
        }
    }
}
