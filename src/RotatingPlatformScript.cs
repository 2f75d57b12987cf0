/*
 * Spins a platform about its pivot at rotationSpeed degrees per second, after an optional delay or
 * trigger, by writing PlatformController's shared position and angle instead of the transform.
 * PlatformController calls UpdateScript each physics step while this is the active rotating
 * script.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotatingPlatformScript : MonoBehaviour {
    public float rotationSpeed;
    public float delay;

    public List<TriggerScript> triggerObjectScriptList;
    bool waitForTrigger = false;

    PlatformController controller;

    void Start() {
        controller = GetComponent<PlatformController>();

        if (triggerObjectScriptList == null) {
            waitForTrigger = false;
        }
        else if (triggerObjectScriptList.Count == 0) {
            waitForTrigger = false;
        }
        else {
            waitForTrigger = true;
            foreach (var tos in triggerObjectScriptList) {
                tos.m_callbackOnTrigger += Trigger;
            }
        }
    }

    public void Trigger() {
        waitForTrigger = false;
        controller.changeRotatingScriptActiveIndex(this);
    }

    public void UpdateScript(float deltaTime) {
        //This should be used at FixedUpdate
        if (!waitForTrigger) {
            if (deltaTime >= delay) {
                // Only the time past the delay is turned into rotation.
                Rotate(deltaTime - delay);
                delay = 0;
            }
            else {
                delay -= deltaTime;
            }
        }
    }

    /// <summary>
    /// Rotates the transform position around the pivot point so the pivot stays fixed, adds the
    /// same angle to currentAngleZ, then rebuilds deltaPivotVector, which depends on that angle.
    /// </summary>
    void Rotate(float deltaTime) {
        //FIRST DELTA PIVOT IS IN CONTROLLER ALREADY CALCULATED
        float pivotX = controller.currentPosition.x + controller.deltaPivotVector.x;
        float pivotY = controller.currentPosition.y + controller.deltaPivotVector.y;
        Vector3 pivot = new Vector3(pivotX, pivotY, 0);

        controller.currentPosition = RotatePointAroundPivot(controller.currentPosition, pivot, new Vector3(0, 0, rotationSpeed * deltaTime));
        controller.positionChanged = true;
        controller.currentAngleZ = controller.currentAngleZ + rotationSpeed * deltaTime;
        controller.angleChanged = true;

        controller.calculateDeltaPivot();
    }

    /// <summary>
    /// Example: point (1,0,0), pivot at the origin and angles (0,0,90) return (0,1,0), a
    /// counterclockwise turn for positive z.
    /// </summary>
    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }
}
