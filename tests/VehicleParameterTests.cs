/*
 * Checks that VehicleParameter sums the stat rows of its chosen parts, one per part type, and
 * normalizes that sum against the CUSTOM_MIN and CUSTOM_MAX rows. It tries the default bike and
 * then every part name of every type swapped in alone. An empty part must leave the configuration
 * invalid. A type index outside 0..4 must throw IndexOutOfRangeException, and an unknown name must
 * throw ArgumentException.
 */
using System;
using System.Linq;
using Google2u;
using Xunit;

public class VehicleParameterTests
{
	/// <summary>The stats summed over the rows of the given parts, one per type.</summary>
	static float[] Sum(string[] parts)
	{
		float[] sum = new float[6];
		for (int t = 0; t < parts.Length; t++)
		{
			float[] stats = Tables.Stats(Tables.Row(t, parts[t]));
			for (int s = 0; s < sum.Length; s++) sum[s] += stats[s];
		}
		return sum;
	}

	/// <summary>Each summed stat less the CUSTOM_MIN row, over the CUSTOM_MAX row.</summary>
	static float[] Normalized(float[] sum)
	{
		float[] min = Tables.Stats(Statistics.Instance.GetRow(Statistics.rowIds.CUSTOM_MIN));
		float[] max = Tables.Stats(Statistics.Instance.GetRow(Statistics.rowIds.CUSTOM_MAX));
		// Each stat is computed as (sum - min) / max; for example, a sum of 7 with min 2 and max
		// 10 gives 0.5.
		return sum.Select((v, s) => (v - min[s]) / max[s]).ToArray();
	}

	static void AssertStats(string[] parts, VehicleParameter bike)
	{
		Assert.True(bike.ConfigurationValid);
		Assert.Equal(Sum(parts), Tables.Stats(bike.LocomotionParam));
		Assert.Equal(Normalized(Sum(parts)), Tables.Stats(bike.NormalizedLocomotionParam));
	}

	static string[] DefaultParts()
	{
		return Enumerable.Range(0, Tables.Rows.Length).Select(Tables.DefaultName).ToArray();
	}

	[Fact]
	public void DefaultBikeSumsTheDefaultRows()
	{
		VehicleParameter bike = new VehicleParameter(0);
		// The test expects five part types, as many as Tables.Rows holds, each on its default
		// part.
		Assert.Equal(DefaultParts(), Enumerable.Range(0, 5).Select(bike.GetPart));
		AssertStats(DefaultParts(), bike);
	}

	[Fact]
	public void SetPartReplacesThatPartsStats()
	{
		for (int t = 0; t < Tables.Rows.Length; t++)
			foreach (string name in Enum.GetNames(Tables.RowIds[t]))
			{
				VehicleParameter bike = new VehicleParameter(0);
				string[] parts = DefaultParts();
				// Only type t differs from the defaults, so any mismatch points at that one part's
				// row.
				parts[t] = name;
				bike.SetPart(t, name);
				AssertStats(parts, bike);
			}
	}

	[Fact]
	public void EmptyPartLeavesConfigurationInvalid()
	{
		Assert.False(new VehicleParameter().ConfigurationValid);
		VehicleParameter bike = new VehicleParameter(0);
		// An empty name is accepted without throwing, but the configuration becomes invalid.
		bike.SetPart(2, string.Empty);
		Assert.False(bike.ConfigurationValid);
	}

	[Theory]
	[InlineData(-1)]
	[InlineData(5)]
	public void BadTypeIndexThrows(int typeIndex)
	{
		VehicleParameter bike = new VehicleParameter(0);
		Assert.Throws<IndexOutOfRangeException>(() => bike.SetPart(typeIndex, "FR_RACE"));
		Assert.Throws<IndexOutOfRangeException>(() => bike.GetPart(typeIndex));
	}

	[Fact]
	public void UnknownPartNameThrows()
	{
		// A name that type 0 does not know must throw rather than be stored.
		Assert.Throws<ArgumentException>(() => new VehicleParameter(0).SetPart(0, "WH_RACING"));
	}
}
