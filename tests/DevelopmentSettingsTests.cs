using Xunit;

public class DevelopmentSettingsTests : SceneTest
{
	[Fact]
	public void ResetUserSettingsClearsStoredBestTime()
	{
		Ride();
		Do("press AccelerateButton", "wait 7", "release AccelerateButton", "tap MenuButton", "tap Restart", "tap OK");
		Assert.Matches("Best: [0-9]\\.[0-9]{2}", Show());

		Do("tap MenuButton", "tap Development", "tap ResetUserSettings", "tap Back", "tap Restart", "tap OK");
		Assert.Contains("Best: 999.00", Show());
		StartGame();
		Ride();
		Assert.Contains("Best: 999.00", Show());
	}

	[Fact]
	public void DebugViewAndKeyFToggleDebugPanels()
	{
		Assert.Contains("Text FPScounter: FPS: 60", Show());
		Assert.False(DebuggingOutput.Instance.IsActive);
		Do("tap MenuButton", "tap Development", "tap ToggleDebugView");
		Assert.True(DebuggingOutput.Instance.IsActive);
		Assert.Contains("Debug Info:", Show());

		Do("key F");
		Assert.False(DebuggingOutput.Instance.IsActive);
		Assert.True(DebuggingConsole.Instance.IsActive);
		Assert.Contains("Debug Log:", Show());
		Do("screen 1920 1080", "wait 0.1");
		Assert.Matches("Text Text: Debug Log:.*Orientation change", Show());
		Do("key F");
		Assert.True(DebuggingOutput.Instance.IsActive);
		Assert.False(DebuggingConsole.Instance.IsActive);
	}
}
