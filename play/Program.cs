// The start: does the host's part, as the Unity player would. Points the stand-in engine at src/Scenes,
// src/Resources and stubs/web, loads a scene (default SceneSplashScreen) and runs frames for the seconds given
// (default 30), printing the log and each scene load. With its standard input redirected it runs the player's
// commands from it first, one a line (Commands.cs), echoing each, then runs out the rest of the seconds.
//   dotnet run --project play -- [SceneName] [seconds] [< commands.txt]
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "SceneSplashScreen";
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30f;

		string root = RootFind(AppContext.BaseDirectory) ?? RootFind(Environment.CurrentDirectory);
		if (root == null)
		{
			Console.Error.WriteLine("src/Scenes not found above " + AppContext.BaseDirectory + " or the working directory");
			return 1;
		}
		UnityHost.ScenesPath = Path.Combine(root, "src", "Scenes");
		UnityHost.ResourcesPath = Path.Combine(root, "src", "Resources");
		if (Environment.GetEnvironmentVariable("UNITY_WEB_ROOT") == null)
			Environment.SetEnvironmentVariable("UNITY_WEB_ROOT", Path.Combine(root, "stubs", "web"));
		typeof(SceneMgr).Assembly.GetTypes();

		if (Environment.GetEnvironmentVariable("SFS_SEED") == null)
			Environment.SetEnvironmentVariable("SFS_SEED", Path.Combine(root, "stubs", "SmartFox", "seed.json"));

		Application.LoadLevel(scene);
		UnityHost.Step();
		if (Console.IsInputRedirected)
			for (string line; (line = Console.ReadLine()) != null && Time.time < seconds; )
			{
				if (line.Trim().Length == 0)
					continue;
				Console.WriteLine("> " + line.Trim());
				string why = Commands.Run(line);
				if (why != null)
					Console.WriteLine("! " + why);
			}
		UnityHost.Run(seconds - Time.time);
		Console.WriteLine("[play] stopped after " + seconds + " s in scene " + Application.loadedLevelName);
		return 0;
	}

	static string RootFind(string dir)
	{
		while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Scenes")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}
}
