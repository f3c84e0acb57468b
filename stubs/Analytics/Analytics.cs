// Stand-in for Unity Analytics: an event sink that logs each custom event as "Analytics: name {k=v,...}".
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(",", eventData.Select(e => e.Key + "=" + e.Value)) + "}");
        }
    }
}
