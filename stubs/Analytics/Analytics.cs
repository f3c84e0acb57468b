// Stand-in for Unity Analytics: an event sink that logs each custom event and remembers its name.
using System.Collections.Generic;
using System.Text;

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
        /// <summary>
        /// Names of the events sent, in order.
        /// </summary>
        public static readonly List<string> SentEvents = new List<string>();

        /// <summary>
        /// Logs "Analytics: name {k=v,...}" and records the name.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder line = new StringBuilder("Analytics: ").Append(customEventName).Append(" {");
            if (eventData != null)
            {
                bool first = true;
                foreach (KeyValuePair<string, object> entry in eventData)
                {
                    line.Append(first ? string.Empty : ",").Append(entry.Key).Append('=').Append(entry.Value);
                    first = false;
                }
            }

            Debug.Log(line.Append('}').ToString());
            SentEvents.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
