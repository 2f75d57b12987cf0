/*
 * Shows ground smoke under each engine while that engine fires and this trigger touches a
 * platform-tagged collider. Trigger events call PlaySmoke, which refreshes a per-side step counter
 * and last-contact time and starts that side's particle system. FixedUpdate counts each counter
 * down and stops a side once its counter is zero and 0.1 s have passed since that side's last
 * refresh.
 */
using UnityEngine;

public class ThrustImpactSmokeScript : MonoBehaviour
{
    public RocketScript rocket;

    public ParticleSystem leftSmokePS;
    public ParticleSystem rightSmokePS;

    int framesStayLeft = 0;
    float lastContactTimeLeft = 0.0f;

    int framesStayRight = 0;
    float lastContactTimeRight = 0.0f;

    /// <summary>
    /// For example, with the last refresh at t = 5.00, a side stops in the first FixedUpdate where
    /// its counter is 0 and Time.time is at least 5.10. An engine that stops firing while still
    /// over a platform no longer refreshes, so its smoke stops the same way.
    /// </summary>
    void FixedUpdate()
    {
        if (framesStayLeft > 0)
        {
            framesStayLeft--;
        }
        else if (Time.time - lastContactTimeLeft >= 0.1f)
        {
            leftSmokePS.Stop();
        }

        if (framesStayRight > 0)
        {
            framesStayRight--;
        }
        else if (Time.time - lastContactTimeRight >= 0.1f)
        {
            rightSmokePS.Stop();
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        PlaySmoke(other.tag);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        PlaySmoke(other.tag);
    }

    /// <summary>
    /// Each platform trigger event sets a firing engine's counter to one step. The counters are per
    /// side and shared by all platform colliders, so several platforms hold the smoke no longer
    /// than one.
    /// </summary>
    private void PlaySmoke(string otherTag)
    {
        if (otherTag == "platform")
        {
            if (rocket.isLeftEngineFiring || rocket.isRightEngineFiring)
            {
                if (rocket.isLeftEngineFiring)
                {
                    framesStayLeft = 1;
                    lastContactTimeLeft = Time.time;

                    if (leftSmokePS.isStopped)
                    {
                        leftSmokePS.Play();
                    }
                }

                if (rocket.isRightEngineFiring)
                {
                    framesStayRight = 1;
                    lastContactTimeRight = Time.time;

                    if (rightSmokePS.isStopped && rocket.isRightEngineFiring)
                    {
                        rightSmokePS.Play();
                    }
                }
            }
        }
    }
}
