using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test afresh, as a new start of the program would: an empty scene, time at
/// zero, a new data folder, and the game's save singleton dropped.</summary>
public abstract class World : IDisposable
{
	protected readonly string DataFolder;

	protected World()
	{
		DataFolder = Path.Combine(Path.GetTempPath(), "bike-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataFolder);
		Restart();
	}

	/// <summary>A new start with the same data folder.</summary>
	protected void Restart()
	{
		Engine.Reset(DataFolder);
		typeof(SaveManager).GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	public virtual void Dispose()
	{
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}
