using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Injectro.Core;
using Services;
using UnityEngine;

namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// The in-app catalogue of the settings, bought through the app store. A paid purchase gives its
    /// rewards; a one-time offer is bought once; a timed offer goes on sale after a win of its round.
    /// </summary>
    [Singleton]
    public class IAPManager : MonoBehaviour, IIAPManager, IPostResolved
    {
        [SerializeField] private SingleIAP[] inApps;

        [Inject] private IGoodsManager goodsManager;
        [Inject] private IAnalyticsManager analyticsManager;
        [Inject] private IPreferenceManager preferenceManager;
        [Inject] private IMainThreadExecutor mainThreadExecutor;
        [Inject] private ILoadSceneManager loadSceneManager;
        [Inject] private IInfoStashManager infoStashManager;
        [Inject] private ITimeManager timeManager;

        private List<string> purchasedIAPs;
        private Dictionary<string, DateTime> timedIAPsExpireTime;
        private readonly List<IAPInfo> newAvailableRewards = new List<IAPInfo>();
        private Action onMissionComplite;

        public void PostResolved()
        {
            purchasedIAPs = preferenceManager.LoadValue(KeysContainer.InAppKeys.PurchasedIAPs, new List<string>());
            timedIAPsExpireTime = preferenceManager.LoadValue(KeysContainer.InAppKeys.TimedIAPsExpireTime, new Dictionary<string, DateTime>());
            loadSceneManager.AddListener(new LoadSceneEvent(), OnSceneLoad, EventContextType.Global);
        }

        /// <summary>
        /// The store answers in the background; the result is handled on the main thread.
        /// </summary>
        public void Buy(string id, Action<IAPResultEvent> onResult)
        {
            SingleIAP iap = inApps.First(i => i.Id == id);
            AppStore.PurchaseAsync(id).ContinueWith(purchase =>
                mainThreadExecutor.Run(() => onResult(OnStoreAnswer(iap, purchase.Result))));
        }

        public List<IAPInfo> GetInAppsOfType(IAPViewTab tab)
        {
            return inApps.Where(i => i.Tab == tab && IsOnSale(i)).Select(ToInfo).ToList();
        }

        public void SetMissionCompliteAction(Action onMissionComplite)
        {
            this.onMissionComplite = onMissionComplite;
        }

        public List<IAPInfo> GetNewAvailableRewards()
        {
            return newAvailableRewards.Where(i => !purchasedIAPs.Contains(i.Id) && i.ExpireTime > timeManager.GetCurrentDateTime()).ToList();
        }

        public void RemoveRewardFromNewList(IAPInfo iapInfo)
        {
            newAvailableRewards.RemoveAll(i => i.Id == iapInfo.Id);
        }

        /// <summary>
        /// Only a paid answer gives the rewards.
        /// </summary>
        private IAPResultEvent OnStoreAnswer(SingleIAP iap, bool paid)
        {
            var result = new IAPResultEvent {Success = paid};
            if (!paid)
            {
                return result;
            }

            foreach (IAPReward reward in iap.Rewards)
            {
                goodsManager.GiveUniversalReward(reward.RewardType, reward.RewardCountOrId);
            }
            result.RewardList.AddRange(iap.Rewards);

            if (iap.IsOneTime)
            {
                purchasedIAPs.Add(iap.Id);
                preferenceManager.SaveValue(KeysContainer.InAppKeys.PurchasedIAPs, purchasedIAPs);
            }

            analyticsManager.SendEvent(AnalyticsEventType.InAppBuy, iap.AnalyticsKey);
            return result;
        }

        private bool IsOnSale(SingleIAP iap)
        {
            if (purchasedIAPs.Contains(iap.Id))
            {
                return false;
            }

            DateTime expireTime;
            return iap.OfferHours <= 0 ||
                   timedIAPsExpireTime.TryGetValue(iap.Id, out expireTime) && expireTime > timeManager.GetCurrentDateTime();
        }

        private IAPInfo ToInfo(SingleIAP iap)
        {
            var info = new IAPInfo(iap);
            timedIAPsExpireTime.TryGetValue(iap.Id, out info.ExpireTime);
            return info;
        }

        /// <summary>
        /// A scene loaded with a won round's reward waiting (a round id of -1, or no reward, means none: a
        /// started round has none until it ends) completes the mission: the timed offers of that round that
        /// never were on sale go on sale.
        /// </summary>
        private void OnSceneLoad(SceneEvent sceneEvent)
        {
            int roundId = infoStashManager.GetRoundID();
            if (roundId == -1 || infoStashManager.GetRewardForRound() == null || infoStashManager.GetRoundStatus() != RoundStatus.Win)
            {
                return;
            }

            foreach (SingleIAP iap in inApps.Where(i => i.OfferHours > 0 && i.UnlockRoundID == roundId && !timedIAPsExpireTime.ContainsKey(i.Id)))
            {
                timedIAPsExpireTime[iap.Id] = timeManager.GetCurrentDateTime().AddHours(iap.OfferHours);
                preferenceManager.SaveValue(KeysContainer.InAppKeys.TimedIAPsExpireTime, timedIAPsExpireTime);
                newAvailableRewards.Add(ToInfo(iap));
            }

            // Called once the loaded scene is resolved, so the action its views set is the one that
            // runs.
            mainThreadExecutor.Run(() =>
            {
                if (onMissionComplite != null)
                {
                    onMissionComplite();
                }
            });
        }
    }
}
