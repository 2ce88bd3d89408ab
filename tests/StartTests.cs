/*
 * On a fresh start, the bike-selection menu shows with the version label, and the player's vehicle
 * holds each part type's default part.
 */
using Xunit;

public class StartTests : SceneTest
{
	[Fact]
	public void OpensOnBikeSelectionWithVersionAndDefaultBike()
	{
		string screen = Show();
		Assert.Contains("Panels: InGameMenu, BikeSelection", screen);
		Assert.Contains("Text VersionLabel: Version: 1.0", screen);
		for (int i = 0; i < Database.PartTypeCount; i++)
			Assert.Equal(Database.PartLists(i).GetDefault.name, Player.activeVehicleParams.GetPart(i));
	}
}
