// Stand-in for Unity Analytics (a remote service): each event is written as one log line with its
// parameters.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(int levelIndex, IDictionary<string, object> eventData = null) => Send("level_start", levelIndex, eventData);

        public static AnalyticsResult LevelComplete(int levelIndex, IDictionary<string, object> eventData = null) => Send("level_complete", levelIndex, eventData);

        /// <summary>
        /// Only logs and always returns Ok. Unity sends the event and can report failures.
        /// </summary>
        static AnalyticsResult Send(string name, int levelIndex, IDictionary<string, object> eventData)
        {
            var parameters = (eventData ?? new Dictionary<string, object>()).Select(p => " " + p.Key + "=" + p.Value);
            Debug.Log("Analytics " + name + " level_index=" + levelIndex + string.Concat(parameters));
            return AnalyticsResult.Ok;
        }
    }
}
