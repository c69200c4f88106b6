/*
 * Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent checks the event as the service
 * does (a name is required, at most 10 parameters), records an accepted event in Events and writes
 * it to the log; nothing leaves the machine.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        public const int MaxParameters = 10;

        private static readonly List<KeyValuePair<string, Dictionary<string, object>>> s_events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>Every accepted event, oldest first: its name and a copy of its parameters.</summary>
        public static IReadOnlyList<KeyValuePair<string, Dictionary<string, object>>> Events
        {
            get { return s_events; }
        }

        public static AnalyticsResult CustomEvent(string p_customEventName, IDictionary<string, object> p_eventData)
        {
            if (string.IsNullOrEmpty(p_customEventName))
            {
                return AnalyticsResult.InvalidData;
            }
            Dictionary<string, object> data = p_eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(p_eventData);
            if (data.Count > MaxParameters)
            {
                Debug.LogWarning("[Analytics] " + p_customEventName + " has " + data.Count + " parameters; at most " + MaxParameters + " are allowed");
                return AnalyticsResult.TooManyItems;
            }
            s_events.Add(new KeyValuePair<string, Dictionary<string, object>>(p_customEventName, data));
            Debug.Log("[Analytics] " + p_customEventName + " {" + string.Join(", ", data.Select(p => p.Key + "=" + Format(p.Value))) + "}");
            return AnalyticsResult.Ok;
        }

        private static string Format(object p_value)
        {
            return p_value is System.IFormattable ? ((System.IFormattable)p_value).ToString(null, CultureInfo.InvariantCulture) : (p_value == null ? "null" : p_value.ToString());
        }
    }
}
