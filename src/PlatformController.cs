/*
 * Coordinates the motion scripts on one GameObject. Each FixedUpdate it runs at most one active
 * rotating, moving, move-rotate and size-change script, in that order, then applies the
 * accumulated position and angle once. The scripts share state through this component's public
 * fields: they read and overwrite currentPosition and currentAngleZ, set positionChanged or
 * angleChanged, and read deltaPivotVector, the world offset from the transform position to the
 * pivot. Because the calls run in sequence, each later script starts from the position left by the
 * earlier one. A general delay and an optional trigger list can hold back the whole update.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class PlatformController : MonoBehaviour {
    [Tooltip("Index of active script. Set -1 to all be inactive")]
    [Space(10)]
    public int rotatingScriptActiveIndex = 0;
    [Tooltip("Mutually exclusive with MoveRotatePlatformScript - use only one at a time")]
    public List<RotatingPlatformScript> rotatingPlatformScriptList = null;


    [Tooltip("Index of active script. Set -1 to all be inactive")]
    [Space(10)]
    public int movingScriptActiveIndex = 0;
    public List<MovingPlatformScript> movingPlatformScriptList = null;

    [Tooltip("Index of active script. Set -1 to all be inactive")]
    [Space(10)]
    public int moveRotateScriptActiveIndex = 0;
    [Tooltip("Do not use with MovingPlatformScript - instead set as pivot object with MovingPlatformScript on it")]
    public List<MoveRotatePlatformScript> moveRotatePlatformScriptList = null;

    [Tooltip("Index of active script. Set -1 to all be inactive")]
    [Space(10)]
    public int sizeChangeScriptActiveIndex = 0;
    public List<SizeChangeScript> sizeChangeScriptList = null;

    [Tooltip("It is like general delay - because you can have some moving scripts here. Still you can use additionally delay on each inner script")]
    [Space(10)]
    public float delay = 0;

    public List<TriggerScript> triggerObjectScriptList;
    bool waitForTrigger = false;

    /// <summary>
    /// Pivot as fractions of localScale. (0.5, 0.5) is the transform position itself and gives a
    /// zero deltaPivotVector.
    /// </summary>
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
    [HideInInspector]
    public Vector3 deltaPivotVector = new Vector3();

    [HideInInspector]
    public Rigidbody2D rb2D = null;
    [HideInInspector]
    public Vector3 currentPosition;
    [HideInInspector]
    public float currentAngleZ;
    [HideInInspector]
    public bool positionChanged = false;
    [HideInInspector]
    public bool angleChanged = false;
    /// <summary>
    /// Guards setCurrentPositionAndAngleAtStart so only its first call takes effect.
    /// </summary>
    bool currentPositionAndAngleSet = false;

    void Awake() {
        rb2D = GetComponent<Rigidbody2D>();

        // The inspector lists are replaced by every matching component on this GameObject, in
        // GetComponents order, and the active indices refer to that order.
        rotatingPlatformScriptList = GetComponents<RotatingPlatformScript>().ToList();
        movingPlatformScriptList = GetComponents<MovingPlatformScript>().ToList();
        moveRotatePlatformScriptList = GetComponents<MoveRotatePlatformScript>().ToList();
        sizeChangeScriptList = GetComponents<SizeChangeScript>().ToList();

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

        setCurrentPositionAndAngleAtStart();
    }

    /// <summary>
    /// Seeds currentPosition, currentAngleZ and deltaPivotVector from the transform once. The
    /// scripts also call this from Start, and later calls return without change.
    /// </summary>
    public void setCurrentPositionAndAngleAtStart() {
        if (!currentPositionAndAngleSet) {
            currentPosition = transform.position;
            currentAngleZ = transform.rotation.eulerAngles.z;
            calculateDeltaPivot();
            currentPositionAndAngleSet = true;
        }
    }

    public void Trigger() {
        waitForTrigger = false;
    }

    void FixedUpdate() {
        if (!waitForTrigger) {
            // Once the remaining delay fits within one step, PhysicsUpdate runs with the full step
            // and resets delay to 0; until then only the delay shrinks.
            if (Time.fixedDeltaTime >= delay) {
                PhysicsUpdate(Time.fixedDeltaTime);
            }
            else {
                delay -= Time.fixedDeltaTime;
            }
        }
    }

    public void PhysicsUpdate(float deltaTime) {
        // Unless a script already left a pending change, this reloads from the transform so
        // changes made to the transform elsewhere are picked up.
        if (!positionChanged) {
            currentPosition = transform.position;
        }

        if (!angleChanged) {
            currentAngleZ = transform.rotation.eulerAngles.z;
        }

        // Only the script at the active index runs, and only if that component is enabled.
        if (rotatingPlatformScriptList != null && rotatingScriptActiveIndex >= 0) {
            if (rotatingPlatformScriptList.Count > 0) {
                var rps = rotatingPlatformScriptList[rotatingScriptActiveIndex];
                if (rps.enabled) {
                    rps.UpdateScript(deltaTime); //this will set positionChanged = true;
                }
            }
        }

        if (movingPlatformScriptList != null && movingScriptActiveIndex >= 0) {
            if (movingPlatformScriptList.Count > 0) {
                var mps = movingPlatformScriptList[movingScriptActiveIndex];
                if (mps.enabled) {
                    mps.UpdateScript(deltaTime);  //this will set positionChanged = true;
                }
            }
        }

        if (moveRotatePlatformScriptList != null && moveRotateScriptActiveIndex >= 0) {
            if (moveRotatePlatformScriptList.Count > 0) {
                var meps = moveRotatePlatformScriptList[moveRotateScriptActiveIndex];
                if (meps.enabled) {
                    meps.UpdateScript(deltaTime); //this will set positionChanged = true;
                }
            }
        }

        if (sizeChangeScriptList != null && sizeChangeScriptActiveIndex >= 0) {
            if (sizeChangeScriptList.Count > 0) {
                var scps = sizeChangeScriptList[sizeChangeScriptActiveIndex];
                if (scps.enabled) {
                    scps.UpdateScript(deltaTime); //this will set positionChanged = true;
                }
            }
        }

        // With a Rigidbody2D the move goes through the body; otherwise the transform is set
        // directly. The flag is cleared so the next step starts fresh.
        if (positionChanged) {
            if (rb2D != null) {
                rb2D.MovePosition(currentPosition);
            }
            else {
                transform.position = currentPosition;
            }
            positionChanged = false;
        }

        if (angleChanged) {
            if (rb2D != null) {
                // MoveRotation takes degrees, the same unit as currentAngleZ.
                rb2D.MoveRotation(currentAngleZ);            
            }
            else {
                transform.rotation = Quaternion.Euler(0, 0, currentAngleZ);
            }
            angleChanged = false;
        }

        delay = 0; //Always set this between PhysicsUpdates
    }

    /// <summary>
    /// Rotates the pivot's scaled local offset by currentAngleZ. Example: pivot (0, 0.5),
    /// localScale.x 2 and angle 0 give (-1, 0), one unit left of the transform position; at 90
    /// degrees the result is (0, -1).
    /// </summary>
    public void calculateDeltaPivot() {
        float angleInRadians = currentAngleZ * Mathf.Deg2Rad;
        float cos = Mathf.Cos(angleInRadians);
        float sin = Mathf.Sin(angleInRadians);
        deltaPivotVector.x = -(0.5f - pivot.x) * transform.localScale.x * cos + (0.5f - pivot.y) * transform.localScale.y * sin;
        deltaPivotVector.y = -(0.5f - pivot.y) * transform.localScale.y * cos - (0.5f - pivot.x) * transform.localScale.x * sin;
        deltaPivotVector.z = 0;
    }

    /// <summary>
    /// Makes the given script the active moving one; a script not in the list leaves the index
    /// unchanged. The three methods below do the same for their own categories.
    /// </summary>
    public void changeMovingScriptActiveIndex(MovingPlatformScript movingPlatformScript) {
        int index = movingPlatformScriptList.IndexOf(movingPlatformScript);
        if (index != -1) {
            movingScriptActiveIndex = index;
        }
    }

    public void changeMoveRotateScriptActiveIndex(MoveRotatePlatformScript moveRotatePlatformScript) {
        int index = moveRotatePlatformScriptList.IndexOf(moveRotatePlatformScript);
        if (index != -1) {
            moveRotateScriptActiveIndex = index;
        }
    }

    public void changeSizeChangeScriptActiveIndex(SizeChangeScript sizeChangePlatformScript) {
        int index = sizeChangeScriptList.IndexOf(sizeChangePlatformScript);
        if (index != -1) {
            sizeChangeScriptActiveIndex = index;
        }
    }

    public void changeRotatingScriptActiveIndex(RotatingPlatformScript rotatingPlatformScript) {
        int index = rotatingPlatformScriptList.IndexOf(rotatingPlatformScript);
        if (index != -1) {
            rotatingScriptActiveIndex = index;
        }
    }
}
