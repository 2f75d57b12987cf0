/*
 * Moves a platform's pivot point from one point object to the next at a constant speed, in one of
 * three looping modes, after an optional delay or trigger. It never writes the transform itself.
 * PlatformController calls UpdateScript each physics step, Move writes the controller's
 * currentPosition and sets positionChanged, and the controller applies the result. Positions are
 * tracked at the pivot (transform position plus controller.deltaPivotVector), so the pivot, not
 * the transform origin, lands on each point. setStepIndex picks the next target from the current
 * index, direction and looping mode, and Move calls it whenever a target is reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatformScript : MonoBehaviour {
    public List<GameObject> points;
    public float speed;
    public float delay;
    GameObject objectToMove;
    /// <summary>
    /// Unit vector from the pivot position toward objectToMove, recomputed in every Move.
    /// </summary>
    Vector2 directionVec;
    /// <summary>
    /// Pivot position in world space, which is the transform position plus deltaPivotVector, not
    /// the transform position itself.
    /// </summary>
    Vector2 currentPosition;

    public List<TriggerScript> triggerObjectScriptList;
    /// <summary>
    /// Set in Start when any triggers are listed; while it is true, UpdateScript does nothing.
    /// </summary>
    bool waitForTrigger = false;

    [Tooltip("If true - will set position of object to position on point[InitStepIndex]")]
    public bool startFromInitStepIndex = false;
    [Tooltip("point[InitStepIndex] where will begin to move")]
    public int InitStepIndex = 0;

    public enum Looping {
        None,
        StartMidEndMidStart, //bounce
        StartMidEndStartMidEnd //circle
    }

    public Looping looping;
    public bool isAscending = true;

    int currentStepIndex;
    int nextStepIndex;
    bool isCurrentlyAscending;
    bool finished = false;
    /// <summary>
    /// True while the platform travels from where it was placed in the editor to
    /// points[InitStepIndex]; once that point is reached, normal stepping begins from
    /// InitStepIndex.
    /// </summary>
    bool movingToInitIndexFromPositionSetInEditor = false;

    PlatformController controller;

    void Start() {
        controller = GetComponent<PlatformController>();
        // Makes sure deltaPivotVector is computed before it is used below; repeated calls change
        // nothing.
        controller.setCurrentPositionAndAngleAtStart();

        finished = false;
        isCurrentlyAscending = isAscending;
        if (startFromInitStepIndex) {
            // Subtracting deltaPivotVector puts the pivot, not the transform origin, on the start
            // point.
            transform.position = points[InitStepIndex].transform.position - controller.deltaPivotVector;
            controller.currentPosition = transform.position;
            setStepIndex(InitStepIndex); //Only in this case else the object starts to move via setNextStepIndex()
        }
        else {
            movingToInitIndexFromPositionSetInEditor = true;
            objectToMove = points[InitStepIndex];
        }
        currentPosition = transform.position + controller.deltaPivotVector;

        if (triggerObjectScriptList == null) {
            waitForTrigger = false;
        }
        else if (triggerObjectScriptList.Count == 0) {
            waitForTrigger = false;
        }
        else {
            // Each listed trigger calls Trigger through its m_callbackOnTrigger, and the first
            // call starts motion.
            waitForTrigger = true;
            foreach (var tos in triggerObjectScriptList) {
                tos.m_callbackOnTrigger += Trigger;
            }
        }
    }

    /// <summary>
    /// Releases the wait and makes this the controller's active moving script, so when several
    /// moving scripts share one object, the triggered one takes over.
    /// </summary>
    public void Trigger() {
        waitForTrigger = false;
        controller.changeMovingScriptActiveIndex(this);
    }

    /// <summary>
    /// Sets currentStepIndex and chooses nextStepIndex and objectToMove by looping mode. With 3
    /// points, ascending at index 2: None sets finished and returns with objectToMove unchanged,
    /// bounce flips to descending and targets 1, and circle targets 0.
    /// </summary>
    public void setStepIndex(int stepIndex, float delay = 0) {
        currentStepIndex = stepIndex;

        switch (looping) {
            case Looping.None: //start - end      end - start
            if (currentStepIndex == points.Count - 1 && isCurrentlyAscending ||
                currentStepIndex == 0 && !isCurrentlyAscending) {
                    finished = true;
                    return;
                }
                else {
                    if (isCurrentlyAscending) {
                        nextStepIndex = currentStepIndex + 1;
                    }
                    else {
                        nextStepIndex = currentStepIndex - 1;
                    }
                }
                break;
            case Looping.StartMidEndMidStart: //start - end - start  end - start - end
            if (isCurrentlyAscending && currentStepIndex == points.Count - 1) {
                    isCurrentlyAscending = false;
                }
                else if (!isCurrentlyAscending && currentStepIndex == 0) {
                    isCurrentlyAscending = true;
                }

                if (isCurrentlyAscending) {
                    nextStepIndex = currentStepIndex + 1;
                }
                else {
                    nextStepIndex = currentStepIndex - 1;
                }
                break;
            case Looping.StartMidEndStartMidEnd: //start - end - start - end - start - end
            if (isCurrentlyAscending && currentStepIndex == points.Count - 1) {
                    nextStepIndex = 0;
                }
                else if (!isCurrentlyAscending && currentStepIndex == 0) {
                    nextStepIndex = points.Count - 1;
                }
                else {
                    if (isCurrentlyAscending) {
                        nextStepIndex = currentStepIndex + 1;
                    }
                    else {
                        nextStepIndex = currentStepIndex - 1;
                    }
                }
                break;
            default:
            break;
        }

        objectToMove = points[nextStepIndex];
    }

    public void setNextStepIndex() {
        setStepIndex(nextStepIndex);
    }

    void CalculateDirectionVector() {
        directionVec = (Vector2)objectToMove.transform.position - currentPosition;
        directionVec.Normalize();
    }

    public void UpdateScript(float deltaTime) {
        //This should be used at FixedUpdate
        if (!waitForTrigger && !finished) {
            // Delay is consumed from step time. For example, delay 0.03 with deltaTime 0.02 leaves
            // 0.01, and the next 0.02 step moves for only 0.01.
            if (deltaTime >= delay) {
                Move(deltaTime - delay);
                delay = 0;
            }
            else {
                delay -= deltaTime;
            }
        }
    }

    void Move(float deltaTime) {
        // Distance to travel this step, in world units.
        float step = speed * deltaTime;

        // Remaining 2D distance from the current pivot to the target point.
        float magnitudeLeft = ((Vector2)(objectToMove.transform.position - (controller.currentPosition + controller.deltaPivotVector))).magnitude;
        currentPosition = controller.currentPosition + controller.deltaPivotVector; //New currentPosition with new pivot calculated

        // When the step would overshoot, it snaps to the target, advances the target and spends
        // the leftover on the next leg. For example, a step of 1 with 0.4 left moves 0.6 toward
        // the following point.
        if (step > magnitudeLeft) { //Finish moving if close enough - otherwise we could get stuck at tryint to equal
            currentPosition = objectToMove.transform.position;
            if (movingToInitIndexFromPositionSetInEditor) {
                setStepIndex(InitStepIndex);
                movingToInitIndexFromPositionSetInEditor = false;
            }
            else {
                //Move to another point - currently finished by setStepIndex()
                setNextStepIndex();
            }
            step -= magnitudeLeft;
        }

        // Computed after a possible target change, so any leftover step heads toward the new
        // target.
        CalculateDirectionVector();

        //Set position - pivot calculated simultaneously
        controller.currentPosition = new Vector3(currentPosition.x - controller.deltaPivotVector.x + directionVec.x * step, currentPosition.y - controller.deltaPivotVector.y + directionVec.y * step, 0);
        controller.positionChanged = true;
    }
}
