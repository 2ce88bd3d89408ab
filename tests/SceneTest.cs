using System;
using System.IO;
using Host;
using UnityEngine;

/// <summary>Runs the main scene through the host's own scene code and typed commands, with the
/// program's output (logs and 'show') captured.</summary>
public abstract class SceneTest : World
{
	protected StringWriter Output;
	Commands m_commands;
	readonly TextWriter m_console = Console.Out;

	protected SceneTest()
	{
		StartGame();
	}

	/// <summary>A new start of the program with the same data folder.</summary>
	protected void StartGame()
	{
		Restart();
		Output = new StringWriter();
		Console.SetOut(Output);
		Scene.Load();
		m_commands = new Commands(Output);
	}

	/// <summary>Runs commands; returns what they printed.</summary>
	protected string Do(params string[] commands)
	{
		int start = Output.GetStringBuilder().Length;
		foreach (string c in commands) m_commands.Run(c);
		return Output.ToString().Substring(start);
	}

	protected string Show() { return Do("show"); }

	protected Player Player { get { return Game.Instance.player; } }

	/// <summary>Picks a track from the menu shown at start.</summary>
	protected void Ride(string track = "1. Meadow") { Do("tap Ride", "tap " + track); }

	public override void Dispose()
	{
		Console.SetOut(m_console);
		base.Dispose();
	}
}
