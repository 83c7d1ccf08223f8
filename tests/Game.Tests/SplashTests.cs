/*
 * Checks the splash in two cases: a normal start that logs the build version and account id and
 * then loads the tutorial, and a start where a newer published version.txt stops the splash with
 * an update message before sign-in.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SplashTests
	{
		[Fact]
		public void SplashSignsInChecksVersionLogsInAndLoadsTheTutorial()
		{
			Harness.Fresh();
			Harness.SignIn();
			Assert.True(Harness.Logged("BUILD VER:v1.4"));
			// The whole log is joined into the failure message.
			Assert.True(Harness.Logged("ACC_ID:1"), string.Join("\n", Harness.Log));
			Assert.Equal("SceneRTSTutorialDef", Application.loadedLevelName);
		}

		[Fact]
		public void NewerPublishedVersionStopsTheSplashWithTheUpdateMessage()
		{
			Harness.Fresh();
			string root = Environment.GetEnvironmentVariable("UNITY_WEB_ROOT");
			string web = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(web, "game-live.example"));
			// v1.5 is newer than the v1.4 build, which triggers the update message.
			File.WriteAllText(Path.Combine(web, "game-live.example", "version.txt"), "v1.5");
			Environment.SetEnvironmentVariable("UNITY_WEB_ROOT", web);
			try
			{
				Harness.Load("SceneSplashScreen", 5f);
				var box = Harness.Field<WndMsgBox>(UnityEngine.Object.FindObjectOfType<SceneSplashScreen>(), "mWndMsgBox");
				Assert.Equal("New version available", Harness.Field<tk2dTextMesh>(box, "mLblTitle").text);
				Assert.Equal("SceneSplashScreen", Application.loadedLevelName);
				Assert.False(NetworkMgr.Instance.isInitialized);
				Assert.False(Harness.Logged("SIGN IN:"));
			}
			finally
			{
				// Restores the earlier value, which may be null.
				Environment.SetEnvironmentVariable("UNITY_WEB_ROOT", root);
				Directory.Delete(web, true);
			}
		}
	}
}
