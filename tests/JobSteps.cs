// Steps the job tests share: a game started in English, waiting for what the screen shows, and reaching a level
// through the menus as the player does.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public static class JobSteps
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

	public static string WaitForWin(this Game g)
	{
		return g.WaitFor ("MessageText: Touch the screen to go to the next level");
	}
}
