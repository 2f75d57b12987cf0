// Rules of moving platforms: PlatformController with MovingPlatformScript, RotatingPlatformScript,
// MoveRotatePlatformScript and SizeChangeScript (looping modes, delays, triggers, pivot).
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its scene with Engine.Building set, and the first Frames call loads it before
/// stepping.
/// </summary>
public class RulePlatformTests : IDisposable
{
	public RulePlatformTests()
	{
		SceneBuilder.ResetAll ();
		Engine.Building = true;
	}

	public void Dispose() { Engine.Reset (); }

	static GameObject At(float x, float y)
	{
		GameObject go = new GameObject ("Point");
		go.transform.position = new Vector3 (x, y, 0);
		return go;
	}

	static PlatformController Platform(float x = 0, float y = 0)
	{
		return At (x, y).AddComponent<PlatformController> ();
	}

	/// <summary>
	/// startFromInitStepIndex makes the platform start on its first path point.
	/// </summary>
	static MovingPlatformScript Mover(PlatformController p, MovingPlatformScript.Looping looping, float speed, params GameObject[] points)
	{
		MovingPlatformScript m = p.gameObject.AddComponent<MovingPlatformScript> ();
		m.points = new System.Collections.Generic.List<GameObject> (points);
		m.looping = looping;
		m.speed = speed;
		m.startFromInitStepIndex = true;
		return m;
	}

	static TriggerScript Trigger() { return At (9, 9).AddComponent<TriggerScript> (); }

	/// <summary>
	/// Loads the scene first while it is still being built, then steps n frames.
	/// </summary>
	static void Frames(int n)
	{
		if (Engine.Building) {
			Engine.LoadScene ();
		}
		for (int i = 0; i < n; i++) {
			Engine.Frame ();
		}
	}

	/// <summary>
	/// Both axes must be within 0.01.
	/// </summary>
	static void Near(float x, float y, Transform t)
	{
		Assert.True (Mathf.Abs (t.position.x - x) < 0.01f && Mathf.Abs (t.position.y - y) < 0.01f, "expected (" + x + ", " + y + ") but at " + t.position);
	}

	/// <summary>
	/// At speed 10, 25 frames cover 5 units, so a frame is 0.02 s; the path is 2 + 2 = 4 units
	/// long, leaving 1 unit past its end.
	/// </summary>
	[Fact]
	public void MovingPlatformStopsBouncesOrCirclesAtTheEnd()
	{
		GameObject[] path = { At (0, 0), At (2, 0), At (2, 2) };
		PlatformController none = Platform (), bounce = Platform (), circle = Platform (), down = Platform ();
		Mover (none, MovingPlatformScript.Looping.None, 10, path);
		Mover (bounce, MovingPlatformScript.Looping.StartMidEndMidStart, 10, path);
		Mover (circle, MovingPlatformScript.Looping.StartMidEndStartMidEnd, 10, path);
		MovingPlatformScript d = Mover (down, MovingPlatformScript.Looping.None, 10, path);
		d.isAscending = false;
		d.InitStepIndex = 2;
		Frames (25); // 5 units: the 4-unit path and one more
		Near (2, 2, none.transform);
		// Bounce turns back at (2, 2) and goes 1 unit down to (2, 1).
		Near (2, 1, bounce.transform);
		// Circle heads straight from (2, 2) back to (0, 0); 1 unit along that diagonal is 0.7071
		// on each axis.
		Near (2 - 0.7071f, 2 - 0.7071f, circle.transform);
		// Started at index 2 going backwards, the platform stops at the first point.
		Near (0, 0, down.transform);
	}

	/// <summary>
	/// With pivot (0, 0.5) and width 4, the left edge rides the path while the centre sits 2 units
	/// to its right.
	/// </summary>
	[Fact]
	public void MovingPlatformPutsItsPivotOnThePointsAndFirstGoesToTheStartPoint()
	{
		GameObject[] path = { At (0, 0), At (2, 0) };
		PlatformController wide = Platform ();
		wide.transform.localScale = new Vector3 (4, 1, 1);
		wide.pivot = new Vector2 (0, 0.5f);
		Mover (wide, MovingPlatformScript.Looping.None, 10, path);
		PlatformController fromEditor = Platform (0, 3);
		Mover (fromEditor, MovingPlatformScript.Looping.None, 10, path).startFromInitStepIndex = false;
		Frames (1);
		// After one frame the pivot is 0.2 along, so the centre is at 2.2; fromEditor moves 0.2
		// from (0, 3) toward the start point.
		Near (2.2f, 0, wide.transform);
		Near (0, 2.8f, fromEditor.transform);
		Frames (24);
		Near (4, 0, wide.transform);
		// 24 more frames cover 4.8 units: the last 2.8 down to (0, 0), then 2 to the end point.
		Near (2, 0, fromEditor.transform);
	}

	/// <summary>
	/// At speed 1, a frame moves 0.02; after 3 frames 0.06 s have passed against a delay of 0.05.
	/// </summary>
	[Fact]
	public void ControllerDelayWaitsWholeStepsAndScriptDelayUsesTheRestOfTheStep()
	{
		GameObject[] path = { At (0, 0), At (10, 0) };
		PlatformController general = Platform (), own = Platform ();
		Mover (general, MovingPlatformScript.Looping.None, 1, path);
		general.delay = 0.05f;
		Mover (own, MovingPlatformScript.Looping.None, 1, path).delay = 0.05f;
		Frames (2);
		Near (0, 0, general.transform);
		Near (0, 0, own.transform);
		Frames (1);
		// The controller's delay waits whole frames, so the third frame moves a full 0.02; the
		// script's own delay moves only for the 0.01 s left over.
		Near (0.02f, 0, general.transform);
		Assert.Equal (0.01f, own.transform.position.x, 3);
	}

	/// <summary>
	/// A held platform waits for its trigger; the second platform runs its first script until the
	/// trigger on the second one switches it over.
	/// </summary>
	[Fact]
	public void TriggersHoldPlatformsAndSwitchTheActiveScript()
	{
		GameObject[] right = { At (0, 0), At (10, 0) }, up = { At (0, 0), At (0, 10) };
		TriggerScript t1 = Trigger (), t2 = Trigger ();
		PlatformController held = Platform ();
		held.triggerObjectScriptList = new System.Collections.Generic.List<TriggerScript> { t1 };
		Mover (held, MovingPlatformScript.Looping.None, 10, right);
		PlatformController two = Platform ();
		Mover (two, MovingPlatformScript.Looping.None, 10, right);
		Mover (two, MovingPlatformScript.Looping.None, 10, up).triggerObjectScriptList = new System.Collections.Generic.List<TriggerScript> { t2 };
		Frames (5);
		Near (0, 0, held.transform);
		// Ten units per second for 5 frames is 1 unit to the right.
		Near (1, 0, two.transform);
		t1.m_callbackOnTrigger ();
		t2.m_callbackOnTrigger ();
		Assert.Equal (1, two.movingScriptActiveIndex);
		Frames (5);
		Near (1, 0, held.transform);
		// After the switch, the up script runs from where the platform stopped, so x stays near 1.
		Assert.True (two.transform.position.y > 0.5f && Mathf.Abs (two.transform.position.x - 1) < 0.2f, "not moving up: " + two.transform.position);
	}

	/// <summary>
	/// Spinning at 90° per second for 10 frames of 0.02 s gives 18°; a 0.1 s delay leaves 5 frames,
	/// which gives 9°.
	/// </summary>
	[Fact]
	public void RotatingPlatformTurnsAroundItsPivotAfterDelayAndTrigger()
	{
		PlatformController p = Platform (), late = Platform (), held = Platform ();
		p.transform.localScale = new Vector3 (4, 1, 1);
		p.pivot = new Vector2 (0, 0.5f);
		p.gameObject.AddComponent<RotatingPlatformScript> ().rotationSpeed = 90;
		RotatingPlatformScript l = late.gameObject.AddComponent<RotatingPlatformScript> ();
		l.rotationSpeed = 90;
		l.delay = 0.1f;
		RotatingPlatformScript h = held.gameObject.AddComponent<RotatingPlatformScript> ();
		h.rotationSpeed = 90;
		TriggerScript t = Trigger ();
		h.triggerObjectScriptList = new System.Collections.Generic.List<TriggerScript> { t };
		Frames (10);
		Assert.Equal (18f, p.transform.rotation.eulerAngles.z, 2);
		// Pivot (0, 0.5) on width 4 fixes the left end at x = −2, so the centre turns on a radius
		// of 2 around it.
		Near (-2 + 2 * Mathf.Cos (18 * Mathf.Deg2Rad), 2 * Mathf.Sin (18 * Mathf.Deg2Rad), p.transform);
		Assert.Equal (9f, late.transform.rotation.eulerAngles.z, 2);
		Assert.Equal (0f, held.transform.rotation.eulerAngles.z, 2);
		t.m_callbackOnTrigger ();
		Frames (10);
		Assert.Equal (18f, held.transform.rotation.eulerAngles.z, 2);
	}

	/// <summary>
	/// Sets up an orbit of radius 2 around (0, y), with a 30° limit and a speed of 90° per second.
	/// </summary>
	static MoveRotatePlatformScript Orbit(MoveRotatePlatformScript.Rotation rotation, float y)
	{
		PlatformController p = Platform (2, y);
		MoveRotatePlatformScript m = p.gameObject.AddComponent<MoveRotatePlatformScript> ();
		m.pivotObject = At (0, y);
		m.centerObject = At (2, y);
		m.rotation = rotation;
		m.rotateAngle = 30;
		m.rotationSpeed = 90;
		return m;
	}

	[Fact]
	public void MoveRotateCirclesOrSwingsOverItsAngle()
	{
		MoveRotatePlatformScript full = Orbit (MoveRotatePlatformScript.Rotation.FullCircleLooping, 0);
		MoveRotatePlatformScript swing = Orbit (MoveRotatePlatformScript.Rotation.LimitedAngleLooping, 10);
		MoveRotatePlatformScript once = Orbit (MoveRotatePlatformScript.Rotation.LimitedAngleNonLooping, 20);
		MoveRotatePlatformScript self = Orbit (MoveRotatePlatformScript.Rotation.FullCircleLooping, 30);
		self.isSelfRotate = true;
		MoveRotatePlatformScript held = Orbit (MoveRotatePlatformScript.Rotation.FullCircleLooping, 40);
		TriggerScript t = Trigger ();
		held.triggerObjectScriptList = new System.Collections.Generic.List<TriggerScript> { t };
		// Started a quarter turn round the pivot and about itself: its pivot end sits on the centre.
		MoveRotatePlatformScript turned = Orbit (MoveRotatePlatformScript.Rotation.FullCircleLooping, 50);
		turned.transform.position = new Vector3 (4, 50, 0);
		turned.transform.localScale = new Vector3 (4, 1, 1);
		turned.GetComponent<PlatformController> ().pivot = new Vector2 (0, 0.5f);
		turned.RotateOnStartAngle = 90;
		turned.RotateOnStartSelfAngle = 90;
		turned.triggerObjectScriptList = new System.Collections.Generic.List<TriggerScript> { Trigger () };
		Frames (10);
		Near (0, 54, turned.transform);
		Near (2 * Mathf.Cos (18 * Mathf.Deg2Rad), 2 * Mathf.Sin (18 * Mathf.Deg2Rad), full.transform);
		Assert.Equal (0f, full.transform.rotation.eulerAngles.z, 2);
		Assert.Equal (18f, self.transform.rotation.eulerAngles.z, 2);
		Near (2, 40, held.transform);
		t.m_callbackOnTrigger ();
		Frames (10); // 36 degrees of travel
		Assert.Equal (36f, full.currentAngleRotated, 2);
		// After 20 frames the path covers 36°: the looping swing reaches 30° and comes back 6° to
		// 24, the single swing stops at 30, and the held one has run 18° since its trigger.
		Assert.Equal (24f, swing.currentAngleRotated, 2);
		Assert.Equal (30f, once.currentAngleRotated, 2);
		Near (2 * Mathf.Cos (24 * Mathf.Deg2Rad), 10 + 2 * Mathf.Sin (24 * Mathf.Deg2Rad), swing.transform);
		Assert.Equal (18f, held.currentAngleRotated, 2);
		Frames (10);
		Assert.Equal (30f, once.currentAngleRotated, 2);
	}

	/// <summary>
	/// Sizes 1 → 2 → 4 along x, one second each.
	/// </summary>
	static PlatformController Sizer(SizeChangeScript.Looping looping, float delay = 0)
	{
		PlatformController p = Platform ();
		SizeChangeScript s = p.gameObject.AddComponent<SizeChangeScript> ();
		s.sizeList.AddRange (new[] { new Vector2 (1, 1), new Vector2 (2, 1), new Vector2 (4, 1) });
		s.durationList.AddRange (new[] { 1f, 1f, 1f });
		s.looping = looping;
		s.delay = delay;
		return p;
	}

	[Fact]
	public void SizeChangeStepsThroughSizesKeepingThePivot()
	{
		PlatformController none = Sizer (SizeChangeScript.Looping.None);
		PlatformController bounce = Sizer (SizeChangeScript.Looping.StartMidEndMidStart);
		PlatformController circle = Sizer (SizeChangeScript.Looping.StartMidEndStartMidEnd);
		PlatformController late = Sizer (SizeChangeScript.Looping.None, 0.5f);
		PlatformController left = Sizer (SizeChangeScript.Looping.None);
		left.pivot = new Vector2 (0, 0.5f);
		PlatformController held = Sizer (SizeChangeScript.Looping.None);
		TriggerScript t = Trigger ();
		held.GetComponent<SizeChangeScript> ().triggerObjectScriptList = new System.Collections.Generic.List<TriggerScript> { t };
		// 50 frames make 1 s, so the first change ends at 2; the late one has had 0.5 s, which
		// gives 1.5.
		Frames (50);
		Assert.Equal (2f, none.transform.localScale.x, 2);
		Assert.Equal (1.5f, late.transform.localScale.x, 2);
		Assert.Equal (1f, held.transform.localScale.x, 2);
		// Pivot (0, 0.5) keeps the left edge at −0.5 while the width grows.
		Assert.Equal (-0.5f, left.transform.position.x - left.transform.localScale.x / 2, 2);
		t.m_callbackOnTrigger ();
		Frames (75);
		Assert.Equal (4f, none.transform.localScale.x, 2);
		Assert.Equal (3f, bounce.transform.localScale.x, 2);
		// At 2.5 s: bounce goes back from 4 toward 2 and is halfway at 3; circle goes back from 4
		// toward 1 and is halfway at 2.5; the held one started at 1 s and is halfway from 2 to 4.
		Assert.Equal (2.5f, circle.transform.localScale.x, 2);
		Assert.Equal (3f, held.transform.localScale.x, 2);
		Assert.Equal (-0.5f, left.transform.position.x - left.transform.localScale.x / 2, 2);
	}
}
