/*
 * Rotates centerObject around pivotObject, carries it along when the pivot moves, and hands the
 * resulting position and optional self-rotation to the PlatformController on the same object.
 * Start applies optional starting angles and, when triggers are listed, holds all motion until one
 * of them fires. UpdateScript, called with a time step, first uses up delay and then runs
 * MoveRotate. MoveRotate either advances currentAngleRotated without limit or swings it between 0
 * and rotateAngle. The platform position is the centre minus the controller's deltaPivotVector.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveRotatePlatformScript : MonoBehaviour 
{
	public GameObject centerObject;
	public GameObject pivotObject; Vector3 pivotPrevPos;
	public enum Rotation { FullCircleLooping, LimitedAngleLooping, LimitedAngleNonLooping };
	public Rotation rotation;
	public float rotateAngle;
	public float rotationSpeed;
	public bool isSelfRotate;
	public float RotateOnStartAngle, RotateOnStartSelfAngle;
	public float currentAngleRotated; public float selfRotateAngleRatio = 1;
	public float delay;
	public bool isRotatingTowardsTargetAngle = true;
	public List<TriggerScript> triggerObjectScriptList;
	bool waitForTrigger;

	PlatformController controller;
	bool finishedLimitedAngleRotation;
	void Start () 
	{
		controller = GetComponent<PlatformController>();
		pivotPrevPos = pivotObject.transform.position;

		if (triggerObjectScriptList == null)
		{
			waitForTrigger = false;
		}
		else if (triggerObjectScriptList.Count == 0)
		{
			waitForTrigger = false;
		}
		else
		{
			waitForTrigger = true;
			foreach (TriggerScript triggerObjectScript in triggerObjectScriptList)
			{
				triggerObjectScript.m_callbackOnTrigger += Trigger;
			}
		}
		// Starting angles rotate the centre about the pivot and the platform about its own axis.
		// controller.currentAngleZ is then synced with the transform before the offset is
		// recomputed.
		if (RotateOnStartAngle != 0)
		{
			controller.calculateDeltaPivot();
			centerObject.transform.RotateAround(pivotObject.transform.position, Vector3.forward, RotateOnStartAngle);
			this.transform.position = centerObject.transform.position - controller.deltaPivotVector;
		}
		if (RotateOnStartSelfAngle != 0)
		{
			this.transform.Rotate(new Vector3(0, 0, RotateOnStartSelfAngle * selfRotateAngleRatio));
		}
		if (RotateOnStartAngle != 0 || RotateOnStartSelfAngle != 0)
		{
			controller.currentAngleZ = this.transform.rotation.eulerAngles.z;
			controller.calculateDeltaPivot();
			this.transform.position = centerObject.transform.position - controller.deltaPivotVector;
		}
		finishedLimitedAngleRotation = false;
	}
	public void Trigger()
	{
		waitForTrigger = false;
		controller.changeMoveRotateScriptActiveIndex(this);
	}
	public void UpdateScript(float deltaTime)
	{
		if (waitForTrigger)
		{
			return;
		}
		// Time left over after the delay is spent moving in the same call. Example: delay 0.1 with
		// deltaTime 0.25 moves by 0.15 and clears the delay.
		if (deltaTime >= delay)
		{
			MoveRotate(deltaTime - delay);
			delay = 0;
		}
		else
		{
			delay -= deltaTime;
		}   
	}
	void MoveRotate(float deltaTime)
	{
		if (rotation == Rotation.FullCircleLooping || rotation == Rotation.LimitedAngleLooping 
		    || (rotation == Rotation.LimitedAngleNonLooping && !finishedLimitedAngleRotation) )
		{
			// The sign of rotationSpeed is dropped. Direction comes only from rotateAngle's sign
			// and isRotatingTowardsTargetAngle in the limited modes, so FullCircleLooping always
			// increases the angle.
			float rotatePerTimePeriod = Mathf.Abs(rotationSpeed * deltaTime);
			float targetAngle = currentAngleRotated;
			float angleDiff = rotatePerTimePeriod;
			if (rotation == Rotation.LimitedAngleLooping || (rotation == Rotation.LimitedAngleNonLooping && !finishedLimitedAngleRotation) )
			{
				float absAngleDiff;
				if (isRotatingTowardsTargetAngle)
				{
					absAngleDiff = Mathf.Abs(rotateAngle - currentAngleRotated);
				}
				else
				{
					absAngleDiff = Mathf.Abs(currentAngleRotated);
				}

				// On overshoot, the angle clamps to the end point and the direction flips. The
				// looping mode spends the leftover going back. Example: rotateAngle 90, current
				// 85, step 10 clamps to 90 with 5 left, reverses, and ends at 85.
				if (rotatePerTimePeriod > absAngleDiff)
				{
					if (isRotatingTowardsTargetAngle)
					{
						targetAngle = rotateAngle;
					}
					else
					{
						targetAngle = 0;
					}
					isRotatingTowardsTargetAngle = !isRotatingTowardsTargetAngle;

					if (rotation == Rotation.LimitedAngleNonLooping)
					{
						finishedLimitedAngleRotation = true;
						rotatePerTimePeriod = 0;
					}
					else
					{
						rotatePerTimePeriod = rotatePerTimePeriod - absAngleDiff;
					}
					angleDiff = rotatePerTimePeriod;
				}

				if (rotateAngle < 0)
				{
					angleDiff *= -1;
				}
				if (!isRotatingTowardsTargetAngle)
					angleDiff *= -1;
			}

			targetAngle += angleDiff;
			// Shifting the centre by the pivot's movement first keeps its offset from the pivot,
			// and only then is it rotated by this step's angle.
			centerObject.transform.position += pivotObject.transform.position - pivotPrevPos;
			centerObject.transform.RotateAround(pivotObject.transform.position, Vector3.forward, targetAngle - currentAngleRotated);
			if (isSelfRotate)
			{
				controller.currentAngleZ += (targetAngle - currentAngleRotated) * selfRotateAngleRatio;
				controller.angleChanged = true;
				controller.calculateDeltaPivot();
			}
			controller.currentPosition = centerObject.transform.position - controller.deltaPivotVector;
			controller.positionChanged = true;
			currentAngleRotated = targetAngle;
			pivotPrevPos = pivotObject.transform.position;
		}
	}
}
