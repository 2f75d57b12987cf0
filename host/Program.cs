// The start: dotnet run --project host -- [--data DIR] [--no-ads]. Builds and loads the scene, then runs the
// commands read from standard input (see Commands) until the input ends or the game quits. The game's log goes
// to standard error.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = "./save";
		bool noAds = false;
		for (int i = 0; i < args.Length; i++) {
			if (args [i] == "--data" && i + 1 < args.Length) {
				data = args [++i];
			} else if (args [i] == "--no-ads") {
				noAds = true;
			} else {
				Console.Error.WriteLine ("usage: RocketHost [--data DIR] [--no-ads]");
				return 2;
			}
		}
		SceneBuilder.Load (data, noAds);
		new Commands ().RunAll (Console.In, Console.Out);
		Console.Out.Flush ();
		return 0;
	}
}
