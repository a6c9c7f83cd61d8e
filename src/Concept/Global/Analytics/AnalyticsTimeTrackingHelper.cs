using System;
using Brarorix.Concept.Global.Preference;

namespace Brarorix.Concept.Global.Analytics
{
    /// <summary>
    /// Keeps track of the player's sessions in preferences: how many there have been and when the
    /// first and the current one started.
    /// </summary>
    [Serializable]
    public class AnalyticsTimeTrackingHelper
    {
        private const string SessionCountKey = "AnalyticsSessionCount";
        private const string FirstSessionStartKey = "AnalyticsFirstSessionStart";
        private const string LastSessionStartKey = "AnalyticsLastSessionStart";

        /// <summary>
        /// Counts this session and stores its start time; the first session's start is stored
        /// only once.
        /// </summary>
        public void Init(IPreferenceManager preferenceManager, AnalyticsManager analyticsManager)
        {
            var sessionStart = DateTime.Now;
            var sessionCount = preferenceManager.LoadValue(SessionCountKey, 0) + 1;
            preferenceManager.SaveValue(SessionCountKey, sessionCount);
            if (sessionCount == 1)
            {
                preferenceManager.SaveValue(FirstSessionStartKey, sessionStart);
            }

            preferenceManager.SaveValue(LastSessionStartKey, sessionStart);
        }
    }
}
