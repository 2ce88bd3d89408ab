using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

public class FinishTests : SceneTest
{
	string Best() { return Regex.Match(Show(), @"Best: (\d+\.\d\d)").Groups[1].Value; }

	[Fact]
	public void FinishKeepsTheLowerBestTimeAcrossStartsAndContinuesWrapping()
	{
		Ride();
		Assert.Contains("FINISH!", Do("press AccelerateButton", "wait 8"));
		Assert.Contains("FinishButton", Show());
		string best = Best();
		Assert.Equal(Game.Instance.gameTime.trackTime.ToString("0.00", CultureInfo.InvariantCulture), best);

		// a slower ride does not replace it
		Do("release AccelerateButton", "tap MenuButton", "tap Restart", "tap OK", "press BrakeButton", "wait 3", "release BrakeButton");
		Assert.Contains("FINISH!", Do("press AccelerateButton", "wait 8"));
		Assert.True(Game.Instance.gameTime.trackTime > float.Parse(best, CultureInfo.InvariantCulture));
		Assert.Equal(best, Best());

		Do("tap FinishButton");
		Assert.Equal(1, Game.Instance.gameTracks.currentTrackNr);
		Assert.Contains("FINISH!", Do("wait 8"));
		Do("tap FinishButton");
		Assert.Equal(0, Game.Instance.gameTracks.currentTrackNr);

		StartGame();
		Ride();
		Assert.Equal(best, Best());
	}
}
