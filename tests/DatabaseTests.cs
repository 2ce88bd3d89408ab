using System;
using System.Collections;
using System.Linq;
using Google2u;
using Xunit;

/// <summary>The part tables in the order the Database loads them.</summary>
static class Tables
{
	public static readonly Type[] RowIds = { typeof(Frame.rowIds), typeof(Wheels.rowIds), typeof(Brakes.rowIds), typeof(Gear.rowIds), typeof(Suspension.rowIds) };
	public static readonly IList[] Rows = { Frame.Instance.Rows, Wheels.Instance.Rows, Brakes.Instance.Rows, Gear.Instance.Rows, Suspension.Instance.Rows };

	public static object Row(int type, string name) { return Rows[type][(int)Enum.Parse(RowIds[type], name)]; }
	public static string DefaultName(int type) { return Enum.GetNames(RowIds[type]).Single(n => ((dynamic)Row(type, n))._Default); }
	public static float[] Stats(object row) { dynamic r = row; return new float[] { r._Speed, r._Accelerate, r._Brake, r._Handling, r._Grip, r._Weight }; }
	public static float[] Stats(LocomotionParameter p) { return new[] { p.speed, p.acceleration, p.braking, p.handling, p.grip, p.weight }; }
}

public class DatabaseTests
{
	[Fact]
	public void LoadsFivePartTablesInOrder()
	{
		Assert.Equal(new[] { "Frame", "Wheels", "Brakes", "Gear", "Suspension" }, Database.PartTypes.ToArray());
		Assert.Equal(5, Database.PartTypeCount);
		for (int i = 0; i < 5; i++)
			Assert.Same(Database.PartLists(i), Database.PartLists(Database.PartTypes[i]));
	}

	[Fact]
	public void NamesPartsAfterTheirTablesRowIds()
	{
		for (int i = 0; i < Tables.RowIds.Length; i++)
		{
			PartList list = Database.PartLists(i);
			Assert.Equal(Enum.GetNames(Tables.RowIds[i]), Enumerable.Range(0, list.Count).Select(j => list.GetByIndex(j).name));
		}
	}

	[Fact]
	public void PartsCarryTheirRowsValues()
	{
		for (int i = 0; i < Tables.RowIds.Length; i++)
			foreach (string name in Enum.GetNames(Tables.RowIds[i]))
			{
				Part part = Database.PartLists(i).GetByName(name);
				object row = Tables.Row(i, name);
				Assert.Equal(((dynamic)row)._Prefab, part.prefabName);
				Assert.Equal(((dynamic)row)._Price, part.price);
				Assert.Equal(Tables.Stats(row), Tables.Stats(part.locomotionParameter));
			}
	}

	[Fact]
	public void FullSuspensionsHaveASprungRear()
	{
		foreach (string name in new[] { "SP_FULL_SPRING", "SP_FULL_AIR" })
			Assert.Contains("suspension_rear", Database.PartLists("Suspension").GetByName(name).prefabName.Split(';').Select(n => n.Trim()));
	}

	[Fact]
	public void HasExactlyOneDefaultPartPerTable()
	{
		for (int i = 0; i < Database.PartTypeCount; i++)
		{
			PartList list = Database.PartLists(i);
			Part only = Assert.Single(Enumerable.Range(0, list.Count).Select(list.GetByIndex), p => p.isDefault);
			Assert.Same(only, list.GetDefault);
		}
	}

	[Fact]
	public void UnknownPartListsThrow()
	{
		Assert.Throws<IndexOutOfRangeException>(() => Database.PartLists(-1));
		Assert.Throws<IndexOutOfRangeException>(() => Database.PartLists(Database.PartTypeCount));
		Assert.Throws<ArgumentException>(() => Database.PartLists("Saddle"));
	}
}
