/*
 * Drives the daily reward popup. It keeps the week index, the day index and the last claim time in
 * preferences, fills the view with the current week's rewards, counts down to the next claim and
 * pays out rewards when the claim button is pressed. PostResolved loads the saved state and has to
 * run before OnOpen, because Init uses the loaded indices to pick the week, rebuild the view and
 * recompute the countdown. FixedUpdate lowers the countdown while the popup is open and hands off
 * to a SlowUpdateProc, created with a one-second argument, that calls TimerUpdate.
 */
using Brarorix.Injectro.Core;
using Brarorix.Concept.Common.BaseUIClasses;
using System;
using UnityEngine;
using Brarorix.Concept.Global.Goods;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Preference;
using static Brarorix.Concept.Global.KeysContainer;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Menu.Reward;

namespace Brarorix.Concept.Menu.DailyReward {
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class DailyRewardUIController : BaseUIController, IDailyRewardUIController {
        /// <summary>
        /// The cooldown between claims in seconds (24 × 60 × 60).
        /// </summary>
        private const float SecondsInDay = 86400;
        [Inject]
        private IGoodsManager goodsManager;
        public DailyRewardDatabase DailyRewardDB;

        [Inject]
        private IDailyRewardView dailyRewardView;

        [Inject]
        private ITimeManager timeManager;

        [Inject]
        private IPreferenceManager preferenceManager;

        [Inject]
        private IRewardView rewardView;

        [Inject]
        private IItemManager itemManager;

        [Inject]
        private IWeaponManager weaponManager;

        /// <summary>
        /// Seconds left until the next claim. Zero or below means a claim is allowed, and the value
        /// is never clamped.
        /// </summary>
        private float nextRewardTimer;
        /// <summary>
        /// A value of -1 selects the database's FirstWeek. Any other value is an index into
        /// WeekList.
        /// </summary>
        private int currentWeekIndex;
        /// <summary>
        /// Days already claimed in the current week, from 0 to 6. It also indexes the day whose
        /// rewards are given next.
        /// </summary>
        private int currentDayIndex;

        private DateTime lastRewardDateTime;
        private DateTime currentDateTime;
        private SlowUpdateProc timerUpdateProc;

        private Week currentWeek;

        /// <summary>
        /// The defaults (first week, day 0, MinValue) let a player with nothing saved claim at
        /// once.
        /// </summary>
        public void PostResolved() {
            currentWeekIndex = preferenceManager.LoadValue(DailyRewardKeys.CurrentWeekIndexKey, -1);
            currentDayIndex = preferenceManager.LoadValue(DailyRewardKeys.CurrentDayIndexKey, 0);
            lastRewardDateTime = preferenceManager.LoadValue(DailyRewardKeys.LastRewardDateTimeKey, DateTime.MinValue);

            timerUpdateProc = new SlowUpdateProc(TimerUpdate, 1f);
        }

        public override void OnOpen() {
            base.OnOpen();
            Init();
        }

        public void GetRewardButtonPressed() {
            // Presses are ignored while the countdown is still running or while the popup is
            // closed.
            if(nextRewardTimer > 0 || !IsOpened) {
                return;
            }

            // If the current time cannot be read, only the internet error is shown. Nothing is
            // given and no state changes.
            try {
                lastRewardDateTime = timeManager.GetCurrentDateTime();
            }
            catch (Exception) {
                SetTimeNotSynchronized();
                return;
            }

            // Rewards come from the day at the current index, before that index is incremented.
            GiveRewardsToPlayer();

            currentDayIndex++;

            // Past index 6 (the seventh claim) a new week starts. The else branch saves only the
            // day index because StartNewRandomWeek saves both indices.
            if (currentDayIndex > 6) {
                StartNewRandomWeek();
            }
            else {
                preferenceManager.SaveValue(DailyRewardKeys.CurrentDayIndexKey, currentDayIndex);
            }

            // Re-running Init marks the claimed day in the view and resets the countdown to about
            // one full day.
            Init();

            preferenceManager.SaveValue(DailyRewardKeys.LastRewardDateTimeKey, lastRewardDateTime);
        }

        private void GiveRewardsToPlayer() {
            var rewards = currentWeek.DayList[currentDayIndex].Rewards;
            // ToDictionary throws if a day lists the same GoodType twice.
            var rewardInfos = rewards.ToDictionary(item => item.GoodType, item => item.Count);
            rewardView.OpenWithRewards(rewardInfos);
            for(int i = 0; i < rewards.Count; i++) {
                int count = 0;
                // For bought weapons and upgrades, GiveUniversalReward receives the reward's Id as
                // the amount, not its Count.
                switch(rewards[i].GoodType) {
                    case GoodsType.BoughtWeapons:
                    case GoodsType.BoughtUpgrades:
                        count = rewards[i].Id;
                        break;
                    default:
                        count = rewards[i].Count;
                        break;
                }
                goodsManager.GiveUniversalReward(rewards[i].GoodType, count);
            }
        }

        private void Init() {
            // The view is rebuilt before the time is read, so the reward grid still appears when
            // reading the time fails.
            currentWeek = currentWeekIndex == -1 ? DailyRewardDB.FirstWeek : DailyRewardDB.WeekList[currentWeekIndex];

            SetRewards();

            try {
                // If this throws, nextRewardTimer keeps the value it had before.
                currentDateTime = timeManager.GetCurrentDateTime();
            }
            catch(Exception) {
                SetTimeNotSynchronized();
                return;
            }

            // Example: a last claim 20 hours ago gives 86400 - 72000 = 14400 seconds left. With
            // the MinValue default the result is hugely negative, so the reward is available.
            nextRewardTimer = (float)(SecondsInDay - (currentDateTime - lastRewardDateTime).TotalSeconds);
        }

        private void SetTimeNotSynchronized() {
            dailyRewardView.SetInternetError();
        }

        private void SetRewards() {
            dailyRewardView.Clear();
            List<DayRewardInfo> rewardInfoByDayList = new List<DayRewardInfo>();
            // Days before currentDayIndex are marked accepted. For example, index 2 marks days 0
            // and 1.
            for(int i = 0; i < currentWeek.DayList.Count; i++) {
                rewardInfoByDayList.Add(new DayRewardInfo {
                    IsAccepted = i < currentDayIndex,
                    Rewards = currentWeek.DayList[i].Rewards.ConvertAll(ConvertRewardInfo)
                });
            }

            dailyRewardView.SetRewards(rewardInfoByDayList);
        }

        /// <summary>
        /// A weapon always shows a count of 1 and the sprite of the weapon with max upgrades,
        /// looked up by Id. Any other good shows its Count and the item icon for its good type.
        /// </summary>
        private RewardInfo ConvertRewardInfo(SingleReward reward) {
            return new RewardInfo {
                Count = reward.GoodType == GoodsType.BoughtWeapons ? 1 : reward.Count,
                Image = reward.GoodType == GoodsType.BoughtWeapons ? weaponManager.GetWeaponWithMaxUpgrades(reward.Id).Sprite : itemManager.GetItemConfig(reward.GoodType).Icon
            };
        }

        private void StartNewRandomWeek() {
            currentDayIndex = 0;
            // With zero or one week in the list, index 0 is used.
            if(DailyRewardDB.WeekList.Count <= 1) {
                currentWeekIndex = 0;
            }
            else {
                // This picks a week other than the current one by ordering the candidates with
                // random keys. IndexOf compares items, so duplicate entries in WeekList map back
                // to their first index.
                currentWeekIndex = DailyRewardDB.WeekList.IndexOf(DailyRewardDB.WeekList.Where(item => DailyRewardDB.WeekList.IndexOf(item) != currentWeekIndex)
                    .OrderBy(i => UnityEngine.Random.Range(0f, float.MaxValue)).First());
            }

            // IndexOf returns -1 when the chosen item is not found, and that case is logged.
            if(currentWeekIndex == -1) {
                Debug.LogError("Error while getting new random week");
            }

            preferenceManager.SaveValue(DailyRewardKeys.CurrentWeekIndexKey, currentWeekIndex);
            preferenceManager.SaveValue(DailyRewardKeys.CurrentDayIndexKey, currentDayIndex);

            currentWeek = DailyRewardDB.WeekList[currentWeekIndex];
        }

        /// <summary>
        /// The countdown is shown as hours:minutes:seconds using only TimeSpan's Hours component,
        /// so whole days are not shown.
        /// </summary>
        private void TimerUpdate() {
            dailyRewardView.SetRewardAvailable(nextRewardTimer <= 0);

            var time = TimeSpan.FromSeconds(nextRewardTimer);
            dailyRewardView.SetTimer(string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds));
        }

        /// <summary>
        /// The timer only counts down while the popup is open. Init recomputes it from clock time
        /// on each open, so time spent closed is still accounted for.
        /// </summary>
        private void FixedUpdate() {
            if(!IsOpened) {
                return;
            }
            nextRewardTimer -= Time.fixedDeltaTime;

            timerUpdateProc.ProceedOnFixedUpdate();
        }
    }
}
