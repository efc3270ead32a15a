// Stand-in for UnityEngine.Analytics' AnalyticsEvent and AnalyticsResult (the Unity Analytics service is not available here): prints each event and keeps it in AnalyticsEvent.Sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class AnalyticsEvent
    {
        private static readonly List<(string Name, IReadOnlyDictionary<string, object> Data)> s_Sent = new List<(string, IReadOnlyDictionary<string, object>)>();

        // Every event sent since the process started, in order, each with a copy of its data.
        public static IReadOnlyList<(string Name, IReadOnlyDictionary<string, object> Data)> Sent => s_Sent;

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            s_Sent.Add((eventName, data));
            Console.Out.WriteLine("Analytics: " + eventName + " {" + string.Join(", ", data.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
