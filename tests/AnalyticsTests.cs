using System.Text.RegularExpressions;
using Xunit;

public class AnalyticsTests : SceneTest
{
	[Fact]
	public void StandInsPrintStartPathFinishCrashAndCrashReporting()
	{
		Assert.Contains("[CrashReporting stand-in] would start crash reporting for version " + Version.FullVersion, Output.ToString());

		Do("tap Ride");
		Assert.Contains("[Analytics stand-in] would send 'levelStarted': {level=t000}", Do("tap 1. Meadow"));
		string ride = Do("press AccelerateButton", "wait 7");
		Assert.Contains("[Heatmap stand-in] would send 'bikePath' at", ride);
		Assert.Matches("would send 'levelFinished': \\{level=t000, time=[0-9.]+\\}", ride);

		Do("tap MenuButton", "tap Restart", "tap OK");
		string crash = Do("drag SteerField -300 0", "wait 4");
		Assert.Matches("would send 'bikeCrashed' at .* \\{level=t000, reason=ObstacleHit\\}", crash);
	}

	[Fact]
	public void ResumingKeepsOnePositionSampler()
	{
		Ride();
		for (int i = 0; i < 3; i++) Do("wait 0.5", "tap MenuButton", "wait 0.5", "tap Close");
		Assert.Single(Regex.Matches(Do("wait 5"), "would send 'bikePath'"));
	}
}
