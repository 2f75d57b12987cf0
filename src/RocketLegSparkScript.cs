/*
 * Emits particlesBurst particles from ps when this leg strikes a platform-tagged object, and while
 * it keeps sliding on one faster than speedScratchSparksAppear. A single timestamp enforces
 * minDelayBetweenSparks across both kinds of burst.
 */
using UnityEngine;

public class RocketLegSparkScript : MonoBehaviour
{
    public ParticleSystem ps;
    public int particlesBurst;

    private Rigidbody2D rb2D;
    public float speedScratchSparksAppear;
    public float minDelayBetweenSparks;

    private float timeLastSpark;

    private void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "platform" && Time.time - timeLastSpark >= minDelayBetweenSparks)
        {
            ps.Emit(particlesBurst);
            timeLastSpark = Time.time;
        }
    }

    private void OnCollisionStay2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "platform")
        {
            // Comparing squared speeds avoids a square root. Sliding sparks skip objects that have
            // a PlatformController, though those objects still spark on first contact.
            // timeLastSpark starts at 0, so no burst happens before Time.time reaches
            // minDelayBetweenSparks.
            if (rb2D.velocity.sqrMagnitude > speedScratchSparksAppear * speedScratchSparksAppear &&
                Time.time - timeLastSpark >= minDelayBetweenSparks &&
                coll.gameObject.GetComponent<PlatformController>() == null)
            {
                ps.Emit(particlesBurst);
                timeLastSpark = Time.time;
            }
        }
    }
}
