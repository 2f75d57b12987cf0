// Steps shared by the tests that play as the player does: a game started in English, waiting for what the
// screen shows, and reaching a level through the menus.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public static class PlayerSteps
{
	/// <summary>A fresh game started with LANG set to lang (English unless given); LANG is put back after.</summary>
	public static Game NewGame(bool noAds = false, Action<string> prepare = null, string lang = "en_US.UTF-8")
	{
		string before = Environment.GetEnvironmentVariable ("LANG");
		Environment.SetEnvironmentVariable ("LANG", lang);
		try {
			return new Game (noAds, null, prepare);
		} finally {
			Environment.SetEnvironmentVariable ("LANG", before);
		}
	}

	/// <summary>Runs 10 frames at a time until the condition holds (fails after max frames); returns what showed.</summary>
	public static string WaitUntil(this Game g, Func<bool> done, int max = 3000)
	{
		string shown = "";
		for (int n = 0; !done (); n += 10) {
			Assert.True (n < max, "waited " + max + " frames; screen:\n" + g.Screen ());
			shown += g.Run ("frames 10");
		}
		return shown;
	}

	public static string WaitFor(this Game g, string text, int max = 3000)
	{
		return g.WaitUntil (() => g.Screen ().Contains (text), max);
	}

	/// <summary>Main menu → chapter → level (list positions from 1), then the 2-1 countdown ends.</summary>
	public static string OpenLevel(this Game g, int chapter, int level)
	{
		string shown = g.Run ("frames 2", "click PlayButton", "click LevelPackListItem " + chapter, "click LevelListItem " + level);
		return shown + g.WaitUntil (() => Shown ("CountdownTimer") == null);
	}

	public static GameObject Shown(string name, int k = 1)
	{
		return Commands.Find (name, k);
	}

	public static int Count(string name)
	{
		return Engine.SceneObjects.Count (o => o.activeInHierarchy && (o.name == name || o.name == name + "(Clone)"));
	}

	/// <summary>
	/// Flies the rocket to the landing pad as a player would, a frame at a time with the engine keys: climbs
	/// clear of the platforms, leans toward the pad, brakes over it and comes down slowly on both legs. With
	/// overPad it stops once the rocket hangs over the pad. Returns what showed.
	/// </summary>
	public static string FlyToPad(this Game g, bool overPad = false, int max = 2000)
	{
		string shown = "";
		GameController gc = g.Controller;
		for (int n = 0; n < max && !gc.rocket.isRocketExploded && !gc.isLevelWon; n++) {
			Transform body = gc.rocket.RocketBody.transform;
			Rigidbody2D rb = gc.rocket.engineBlockRigidBody;
			float toPad = gc.LandingSite.transform.position.x - body.position.x;
			float height = body.position.y - 2.4f - gc.LandingSite.transform.position.y;
			if (overPad && Mathf.Abs (toPad) < 0.3f && Mathf.Abs (rb.velocity.x) < 0.5f) {
				break;
			}
			float wantedVx = Mathf.Clamp (0.6f * toPad, -3f, 3f);
			float wantedTilt = Mathf.Clamp (-6f * (wantedVx - rb.velocity.x), -20f, 20f);
			float wantedVy = Mathf.Abs (toPad) > 0.6f || overPad ? Mathf.Clamp (0.8f * (4f - height), -2f, 3f) : -Mathf.Clamp (0.6f * height, 0.8f, 3f);
			float tilt = body.eulerAngles.z > 180f ? body.eulerAngles.z - 360f : body.eulerAngles.z;
			float turn = wantedTilt - tilt - 0.25f * rb.angularVelocity;
			string keys = turn < -3f ? "A" : turn > 3f ? "D" : rb.velocity.y < wantedVy ? "A+D" : null;
			shown += g.Run (keys == null ? "frames 1" : "hold " + keys + " 1");
		}
		return shown;
	}

	public static string WaitForWin(this Game g)
	{
		return g.FlyToPad () + g.WaitFor ("MessageText: Touch the screen to go to the next level");
	}
}
