/*
 * Reports whether a daily reward can be claimed by comparing the stored time of the last claim
 * with the current time from the time manager.
 */
using System;
using UnityEngine;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.TimeManager;

namespace Brarorix.Concept.Menu.DailyReward {
    [Singleton]
    public class DailyRewardManager : MonoBehaviour, IDailyRewardManager {
        [Inject]
        private IPreferenceManager preferenceManager;
        [Inject]
        private ITimeManager timeManager;

        public bool RewardAvalible() {
            var lastRewardDateTime = preferenceManager.LoadValue(KeysContainer.DailyRewardKeys.LastRewardDateTimeKey, DateTime.MinValue);
            var currentDateTime = timeManager.GetCurrentDateTime();
            // The gap must be strictly more than one day. If the load falls back to
            // DateTime.MinValue, any current time qualifies.
            return ((currentDateTime - lastRewardDateTime).TotalDays > 1);
        }
    }
}
