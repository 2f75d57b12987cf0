// Test helper: a fresh game built with the host's own scene code in a fresh temporary data folder, driven by the
// host's commands. The game keeps static singletons, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public readonly string DataPath;
	public GameController Controller;
	readonly Commands commands = new Commands ();

	public Game(bool noAds = false, string dataPath = null, Action<string> prepare = null)
	{
		DataPath = dataPath ?? Path.Combine (Path.GetTempPath (), "rocket-test-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (DataPath);
		if (prepare != null) {
			prepare (DataPath);
		}
		Controller = SceneBuilder.Load (DataPath, noAds);
	}

	/// <summary>Starts the game again on the same data folder (a restart of the host).</summary>
	public void Restart(bool noAds = false)
	{
		Controller = SceneBuilder.Load (DataPath, noAds);
	}

	public Global Global { get { return Controller.global; } }

	/// <summary>Runs host command lines; returns what they printed.</summary>
	public string Run(params string[] lines)
	{
		var output = new StringWriter ();
		foreach (string line in lines) {
			Assert.True (commands.Run (line, output), "command failed: " + line + "\n" + output);
		}
		return output.ToString ();
	}

	/// <summary>Every active text on screen, one "NAME: text" a line.</summary>
	public string Screen()
	{
		return string.Join ("\n", Commands.Screen ());
	}

	public void Dispose()
	{
		SceneBuilder.ResetAll ();
		try {
			Directory.Delete (DataPath, true);
		} catch (IOException) {
		}
	}
}
