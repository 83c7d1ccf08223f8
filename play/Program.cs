// The start: does the host's part, as the Unity player would. Points the stand-in engine at src/Scenes,
// src/Resources and stubs/web, loads a scene (default SceneSplashScreen) and runs frames for the seconds given
// (default 30), printing the log and each scene load.
//   dotnet run --project play -- [SceneName] [seconds]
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
		UnityHost.Run(seconds);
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
