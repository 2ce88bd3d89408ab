using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventLogTests : SceneTest
{
	[Fact]
	public void LogsStartEnableIntervalAndOnQuitQuitDisable()
	{
		string[] Events() { return File.ReadAllLines(Path.Combine(DataFolder, "eventLog.txt")).Where(l => l.Length > 0).Select(l => l.Split(": ")[2]).ToArray(); }
		Assert.Equal(new[] { "Start", "Interval Event", "Enable" }, Events());
		Do("wait 2");
		Engine.Quit();
		Assert.Equal(new[] { "Start", "Interval Event", "Enable", "Quit", "Disable" }, Events());
	}
}
