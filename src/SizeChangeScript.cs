/*
 * Animates a platform's localScale through the sizes in sizeList, spending durationList[i] seconds
 * going from size i to the next, in one of three looping modes and after an optional delay or
 * trigger. PlatformController calls UpdateScript each physics step. UpdateSize interpolates within
 * a segment, or at its end snaps to the next size and advances through setStepIndex. SetSize
 * writes the scale directly but shifts the controller's currentPosition so the pivot stays in
 * place, then recomputes deltaPivotVector.
 */
using System.Collections.Generic;
using UnityEngine;

public class SizeChangeScript : MonoBehaviour {
    /// <summary>
    /// Indexed together with durationList; every index that starts a segment needs a matching
    /// duration.
    /// </summary>
    public List<Vector2> sizeList = new List<Vector2>();
    public bool setSizeAtStart = true;

    public int InitStepIndex;
    public float delay;

    PlatformController controller;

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
    /// <summary>
    /// Time spent in the current segment; a negative value is delay still to wait before the
    /// segment begins.
    /// </summary>
    float currentStepTimeDelta;
    public List<float> durationList = new List<float>();
    float epsilon = 0.001f;

    bool finished = false;

    public List<TriggerScript> triggerObjectScriptList;
    bool waitForTrigger = false;

    void Start() {
        controller = GetComponent<PlatformController>();
        controller.setCurrentPositionAndAngleAtStart();

        finished = false;
        isCurrentlyAscending = isAscending;
        // Only the first segment gets the start delay, because setNextStepIndex passes 0.
        setStepIndex(InitStepIndex, delay);

        if (setSizeAtStart) {
            // Here currentStepIndex is InitStepIndex, so the platform starts at that size.
            SetSize(sizeList[currentStepIndex]);
        }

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
        controller.changeSizeChangeScriptActiveIndex(this);
    }

    public void UpdateScript(float deltaTime) {
        //This should be used at FixedUpdate
        if (!waitForTrigger && !finished) {
            // Example: -0.05 becomes -0.03 and then -0.01 after two 0.02 steps. A following 0.04
            // step clears the delay and interpolates for the remaining 0.03.
            if (currentStepTimeDelta >= 0) {
                UpdateSize(deltaTime);
            }
            else { //The delay for given segment still not over - wait till currentStepDelta is > 0
                if (deltaTime < Mathf.Abs(currentStepTimeDelta)) {
                    currentStepTimeDelta += deltaTime;
                }
                else {
                    float deltaLeft = deltaTime - Mathf.Abs(currentStepTimeDelta);
                    currentStepTimeDelta = 0;
                    UpdateSize(deltaLeft);
                }
            }
        }
    }

    public void UpdateSize(float deltaTime) {
        // Example: duration 1, elapsed 0.9, deltaTime 0.3. The next size is set exactly, the index
        // advances, and the 0.2 left is spent in the next segment by recursion, which stops once
        // finished is set.
        if (currentStepTimeDelta + deltaTime >= durationList[currentStepIndex]) { //Setup next phase
            float timeLeft = currentStepTimeDelta + deltaTime - durationList[currentStepIndex];
            SetSize(sizeList[nextStepIndex]);

            setNextStepIndex();

            if (!finished) { //Go for next paths when there is time left for deltaTime
                UpdateSize(timeLeft);
            }
        }
        else {
            currentStepTimeDelta += deltaTime;
            // Linear blend from the current size to the next, by elapsed time over duration
            // clamped to 0..1.
            SetSize(new Vector2(sizeList[currentStepIndex].x + (sizeList[nextStepIndex].x - sizeList[currentStepIndex].x) * Mathf.Clamp(currentStepTimeDelta / durationList[currentStepIndex], 0, 1),
                sizeList[currentStepIndex].y + (sizeList[nextStepIndex].y - sizeList[currentStepIndex].y) * Mathf.Clamp(currentStepTimeDelta / durationList[currentStepIndex], 0, 1)));
        }   //Clamp - otherwise changing size was not precice enough
    }

    /// <summary>
    /// Keeps the pivot fixed while resizing: each axis's scale change times (0.5 - pivot) is
    /// rotated by currentAngleZ and added to currentPosition. Example: pivot (0, 0.5), angle 0, x
    /// scale 2 to 4 moves currentPosition.x by +1. deltaPivotVector is rebuilt afterwards because
    /// it depends on scale.
    /// </summary>
    public void SetSize(Vector2 sizeVector2) {
        float deltaX = sizeVector2.x - transform.localScale.x;
        float deltaY = sizeVector2.y - transform.localScale.y;

        transform.localScale = sizeVector2;

        float angleInRadians = controller.currentAngleZ * Mathf.Deg2Rad;
        float cos = Mathf.Cos(angleInRadians);
        float sin = Mathf.Sin(angleInRadians);
        controller.currentPosition = new Vector3(controller.currentPosition.x + deltaX * (0.5f - controller.pivot.x) * cos - deltaY * (0.5f - controller.pivot.y) * sin,
            controller.currentPosition.y + deltaY * (0.5f - controller.pivot.y) * cos + deltaX * (0.5f - controller.pivot.x) * sin, 0);
        controller.positionChanged = true;

        controller.calculateDeltaPivot();
    }

    public void setStepIndex(int stepIndex, float delay = 0) {
        // Each step's timer starts at -delay, so a zero delay starts interpolation immediately.
        currentStepTimeDelta = -delay;
        currentStepIndex = stepIndex;

        // Same looping rules as MovingPlatformScript, applied over sizeList. In None, reaching the
        // last index ascending or 0 descending sets finished and leaves nextStepIndex as it was.
        switch (looping) {
            case Looping.None: //start - end      end - start
            if (currentStepIndex == sizeList.Count - 1 && isCurrentlyAscending ||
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
            if (isCurrentlyAscending && currentStepIndex == sizeList.Count - 1) {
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
            if (isCurrentlyAscending && currentStepIndex == sizeList.Count - 1) {
                    nextStepIndex = 0;
                }
                else if (!isCurrentlyAscending && currentStepIndex == 0) {
                    nextStepIndex = sizeList.Count - 1;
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
    }

    public void setNextStepIndex() {
        setStepIndex(nextStepIndex);
    }
}
