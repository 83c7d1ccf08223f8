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
			Assert.True(Harness.Logged("ACC_ID:1"), string.Join("\n", Harness.Log));
			Assert.Equal("SceneRTSTutorialDef", Application.loadedLevelName);
		}
	}
}
