/*
 * Drives the main scene through typed commands to check the in-game menu. Opening the menu stops
 * game time and freezes the bike, and closing it resumes the ride. Restart and Quit each ask in a
 * confirm dialog, and Cancel returns to the ride. Escape also opens the quit dialog and pauses,
 * and OK there sets the engine's quit flag.
 */
using UnityEngine;
using Xunit;

public class PauseMenuTests : SceneTest
{
	static GameTime Time { get { return Game.Instance.gameTime; } }

	[Fact]
	public void MenuButtonPausesAndCloseResumes()
	{
		Ride();
		Do("press AccelerateButton", "wait 1", "tap MenuButton");
		Assert.Contains("Panels: InGameMenu, MainMenu", Show());
		Assert.False(Time.playing);
		Vector3 paused = Player.transform.position;
		Do("wait 1");
		Assert.Equal(paused, Player.transform.position);
		Do("tap Close", "wait 1");
		Assert.True(Time.playing);
		// A second of riding after Close must carry the bike more than 5 units on, showing the
		// ride went on.
		Assert.True(Player.transform.position.z > paused.z + 5f);

		// paused again while the resume still fades in: the pauses add no track time
		Do("tap MenuButton");
		float track = Time.trackTime;
		// The three seconds in the first pause and the one in the second may together add at most
		// 0.1 s of track time.
		Do("wait 3", "tap Close", "tap MenuButton", "wait 1");
		Assert.InRange(Time.trackTime, track, track + 0.1f);
	}

	[Fact]
	public void RestartAsksCancelClosesOkPutsBikeOnStart()
	{
		Ride();
		Do("press AccelerateButton", "wait 1", "tap MenuButton", "tap Restart");
		string dialog = Show();
		Assert.Contains("Panels: ConfirmDialog", dialog);
		Assert.Contains("Text Heading: Restart?", dialog);
		Do("tap Cancel", "wait 0.5");
		// An empty panel list, ended by the newline, means no menu or dialog is open.
		Assert.Contains("Panels: \n", Show());
		Assert.True(Time.playing);
		Assert.True(Player.transform.position.z > 5f);

		Do("tap MenuButton", "tap Restart", "tap OK");
		// OK puts the bike exactly on the current track's start at zero speed, with no wait in
		// between.
		Assert.Equal(Game.Instance.gameTracks.currentTrack.StartTransform.position, Player.transform.position);
		Assert.Equal(0f, Player.locomotion.CurrentSpeed());
		Do("wait 0.5");
		Assert.True(Time.playing);
		Assert.Contains("Panels: \n", Show());
	}

	[Fact]
	public void QuitAsksInMenuAndOnEscape()
	{
		Ride();
		Do("tap MenuButton", "tap Quit");
		Assert.Contains("Text Heading: Quit?", Show());
		Do("tap Cancel");
		Assert.Contains("Panels: \n", Show());
		Assert.False(Engine.quit);

		Do("key Escape");
		string dialog = Show();
		Assert.Contains("Panels: ConfirmDialog", dialog);
		Assert.Contains("Text Heading: Quit", dialog);
		Assert.False(Time.playing);
		Do("tap OK");
		Assert.True(Engine.quit);
	}
}
