using System;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Core;
using UnityEngine;
using static Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Menu.Energy
{
    /// <summary>
    /// Keeps the energy count with the time of the last refill; one energy comes back every refill
    /// period since that time, up to the maximum, so the refill goes on while the game is closed.
    /// </summary>
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class EnergyManager : MonoBehaviour, IEnergyManager, IPostResolved
    {
        [Inject]
        private IPreferenceManager preferenceManager;
        [Inject]
        private ITimeManager timeManager;

        [SerializeField]
        private int standartMaxEnergy = 10;
        [SerializeField]
        private int increasedMaxEnergy = 12;
        [SerializeField]
        private float refillMinutes = 5f;

        private int energyCount;
        private bool isMaxEnergyIncreased;

        private TimeSpan RefillPeriod => TimeSpan.FromMinutes(refillMinutes);

        public void PostResolved()
        {
            // Nothing saved means a first start with full energy.
            energyCount = preferenceManager.LoadValue(EnergyKeys.EnergyCountKey, standartMaxEnergy);
            isMaxEnergyIncreased = preferenceManager.LoadValue(EnergyKeys.EnergyIncreasedKey, false);
            // Saves a refill time for a count below the maximum that has none.
            SettleRefill();
        }

        public int GetEnergyCount()
        {
            var now = timeManager.GetCurrentDateTime();
            return Math.Min(GetMaxEnergy(), energyCount + GetRefilledCount(now, GetLastRefillTime(now)));
        }

        public int GetMaxEnergy()
        {
            return isMaxEnergyIncreased ? increasedMaxEnergy : standartMaxEnergy;
        }

        public TimeSpan GetTimeToNextEnergy()
        {
            if (GetEnergyCount() >= GetMaxEnergy())
            {
                return TimeSpan.Zero;
            }

            var now = timeManager.GetCurrentDateTime();
            var lastRefillTime = GetLastRefillTime(now);
            return lastRefillTime + TimeSpan.FromTicks(RefillPeriod.Ticks * (GetRefilledCount(now, lastRefillTime) + 1)) - now;
        }

        public void IncreaseMaxEnergy()
        {
            SettleRefill();
            isMaxEnergyIncreased = true;
            preferenceManager.SaveValue(EnergyKeys.EnergyIncreasedKey, isMaxEnergyIncreased);
        }

        public void RestoreEnergy()
        {
            SettleRefill();
            SaveEnergyCount(GetMaxEnergy());
        }

        public void ChangeEnergy(int value)
        {
            SettleRefill();
            SaveEnergyCount(Mathf.Clamp(energyCount + value, 0, GetMaxEnergy()));
        }

        /// <summary>
        /// Adds what came back since the last refill to the count and moves the refill time on by
        /// as many whole periods; while full nothing is counted, so the time moves to now.
        /// </summary>
        private void SettleRefill()
        {
            var now = timeManager.GetCurrentDateTime();
            var lastRefillTime = GetLastRefillTime(now);
            var refilledCount = GetRefilledCount(now, lastRefillTime);
            SaveEnergyCount(Math.Min(GetMaxEnergy(), energyCount + refilledCount));
            var refillTime = energyCount >= GetMaxEnergy() ? now : lastRefillTime + TimeSpan.FromTicks(RefillPeriod.Ticks * refilledCount);
            preferenceManager.SaveValue(EnergyKeys.LastAutoRefillEnergyTime, refillTime);
        }

        private int GetRefilledCount(DateTime now, DateTime lastRefillTime)
        {
            return (int) ((now - lastRefillTime).Ticks / RefillPeriod.Ticks);
        }

        /// <summary>
        /// No saved time, or one ahead of the clock (set back), counts from now.
        /// </summary>
        private DateTime GetLastRefillTime(DateTime now)
        {
            var lastRefillTime = preferenceManager.LoadValue(EnergyKeys.LastAutoRefillEnergyTime, DateTime.MinValue);
            return lastRefillTime == DateTime.MinValue || lastRefillTime > now ? now : lastRefillTime;
        }

        private void SaveEnergyCount(int count)
        {
            energyCount = count;
            preferenceManager.SaveValue(EnergyKeys.EnergyCountKey, energyCount);
        }
    }
}
