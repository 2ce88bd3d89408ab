/*
 * Checks the curves that Locomotion3DCurves builds from six normalized stats. It runs over
 * all-zero, all-one, alternating, mixed and default-bike stat sets. Each curve's keys must start
 * at time zero and rise strictly, and the acceleration curve must fall to zero at the top speed
 * set by the speed stat.
 */
using UnityEngine;
using Xunit;

public class Locomotion3DCurvesTests
{
	/// <summary>Normalized stats: speed, acceleration, braking, handling, grip, weight.</summary>
	public static TheoryData<float[]> Stats()
	{
		LocomotionParameter bike = new VehicleParameter(0).NormalizedLocomotionParam;
		return new TheoryData<float[]>
		{
			new float[6],
			new[] { 1f, 1f, 1f, 1f, 1f, 1f },
			new[] { 1f, 0f, 1f, 0f, 1f, 0f },
			new[] { 0.3f, 0.9f, 0.1f, 0.7f, 0.5f, 0.2f },
			Tables.Stats(bike),
		};
	}

	static Locomotion3DCurves Curves(float[] s)
	{
		// The array is passed to the six constructor arguments by position, so each stat set must
		// follow the order given in the summary above.
		return new Locomotion3DCurves(new LocomotionParameter(s[0], s[1], s[2], s[3], s[4], s[5]));
	}

	[Theory]
	[MemberData(nameof(Stats))]
	public void CurveKeysRiseInTime(float[] stats)
	{
		Locomotion3DCurves curves = Curves(stats);
		foreach (AnimationCurve curve in new[] { curves.InputScaleAcceleration, curves.InputScaleSteer, curves.InputScaleBrake, curves.SlideDragBasedOnSpeed })
		{
			Assert.Equal(0f, curve[0].time);
			for (int i = 1; i < curve.length; i++)
				Assert.True(curve[i - 1].time < curve[i].time, "key " + i + " at " + curve[i].time + " after " + curve[i - 1].time);
		}
	}

	[Theory]
	[MemberData(nameof(Stats))]
	public void AccelerationForceIsZeroAtTopSpeed(float[] stats)
	{
		AnimationCurve curve = Curves(stats).InputScaleAcceleration;
		// With speed 0.3 the top speed is 12 + 13 × 0.3 = 15.9. The last key must sit exactly
		// there, the curve must read zero there and beyond, and it must still push just below it.
		float topSpeed = Mathf.Lerp(12f, 25f, stats[0]); // TOP_SPEED_MIN..TOP_SPEED_MAX by the speed stat
		Assert.Equal(topSpeed, curve[curve.length - 1].time);
		Assert.Equal(0f, curve.Evaluate(topSpeed));
		Assert.Equal(0f, curve.Evaluate(topSpeed + 1f));
		Assert.True(curve.Evaluate(topSpeed * 0.99f) > 0f);
	}
}
