// Stand-in for Unity Analytics (analytics service): prints what would be sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		/// <summary>
		/// Only printed, always Ok; Unity Analytics would send the event.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.Out.WriteLine("Analytics CustomEvent " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserId(string userId)
		{
			Console.Out.WriteLine("Analytics SetUserId " + userId);
			return AnalyticsResult.Ok;
		}
	}
}
