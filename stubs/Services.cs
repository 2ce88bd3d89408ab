// Stand-ins for the services and plug-ins the scripts call: analytics, crash reporting and the
// heatmap plug-in print what would be sent and send nothing; Google2u's two interfaces (no member
// is called through them). Own code written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2 }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
		{
			Debug.Log("[Analytics stand-in] would send '" + name + "': " + Format(data));
			return AnalyticsResult.Ok;
		}
		internal static string Format(IDictionary<string, object> data)
		{
			return data == null ? "{}" : "{" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}";
		}
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init(string appId, string version, string userId)
		{
			Debug.Log("[CrashReporting stand-in] would start crash reporting for version " + version);
		}
	}
}

namespace UnityAnalyticsHeatmap
{
	public static class HeatmapEvent
	{
		public static void Send(string name, Vector3 position, float time, float rotation, Dictionary<string, object> options)
		{
			Debug.Log("[Heatmap stand-in] would send '" + name + "' at " + position + " time " + time + " rotation " + rotation + " "
				+ UnityEngine.Analytics.Analytics.Format(options));
		}
	}
}

namespace Google2u
{
	public interface IGoogle2uRow { }
	public interface IGoogle2uDB { }
}
