/*
 * On Start, pushes every collider in collidersToAffect once. Each is pushed away from this object
 * with a force of magnitude powerOfExplosion, whatever its distance, so each collider needs a
 * Rigidbody2D.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketCenterExplosionScript : MonoBehaviour
{
    public float powerOfExplosion;
    public List<Collider2D> collidersToAffect = new List<Collider2D>();

    private void Start()
    {
        foreach (Collider2D coll in collidersToAffect)
        {
            checkIfInAreaOfExplosion(coll);
        }
    }

    private void checkIfInAreaOfExplosion(Collider2D other)
    {
        // The direction runs from this object to the body's position plus centerOfMass. Only the
        // direction matters after normalizing, and a zero vector adds no force.
        Vector2 forceVector =
            ((Vector2)other.gameObject.transform.position + other.gameObject.GetComponent<Rigidbody2D>().centerOfMass) -
             (Vector2)gameObject.transform.position;
        other.gameObject.GetComponent<Rigidbody2D>().AddForce(forceVector.normalized * powerOfExplosion);
    }
}
