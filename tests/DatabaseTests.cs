using Xunit;

public class DatabaseTests
{
	[Fact]
	public void LoadsFivePartTablesInOrder()
	{
		Assert.Equal(new[] { "Frame", "Wheels", "Brakes", "Gear", "Suspension" }, Database.PartTypes.ToArray());
	}
}
