using UnityEngine;
using Xunit;

public class ChooseTrackTests : SceneTest
{
	[Fact]
	public void ListsTracksAndStartsTheChosenOne()
	{
		string screen = Do("tap Ride", "show");
		Assert.Contains("Text Text: 1. Meadow", screen);
		Assert.Contains("Text Text: 2. Canyon", screen);

		Do("tap 2. Canyon");
		Assert.Contains("Panels: \n", Show().Replace("\r", ""));
		Track track = Game.Instance.gameTracks.currentTrack;
		Assert.Equal("Canyon", track.name);
		Assert.Equal(track.ambientLightHigh, RenderSettings.ambientSkyColor);
		Assert.Equal(track.StartTransform.position, Player.transform.position);
		Assert.Equal(90f, Player.transform.eulerAngles.y, 2);

		Do("wait 1");
		Assert.True(Game.Instance.gameTime.playing);
		Assert.InRange(Game.Instance.gameTime.trackTime, 0.5f, 1.1f);
	}
}
