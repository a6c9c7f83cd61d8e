using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.IAP
{
    /// <summary>
    /// Fills the shop with the offers of the chosen tab, buys an offer through the IAP manager and
    /// shows what it gave, and runs the reward ad of the Credits and Gems tabs, whose rewards are
    /// given only when the ad reports success. Reward ads keep the ads manager's pause between two
    /// of them, counted from the menu's start; the countdowns refresh every second while the shop
    /// is open.
    /// </summary>
    [Singleton]
    public class IAPUIController : BaseUIController, IIAPUIController, IPostResolved
    {
        private const float TimerUpdateTime = 1f;

        [Inject] private IIAPView iapView;
        [Inject] private IIAPManager iapManager;
        [Inject] private IAdsManager adsManager;
        [Inject] private ITimeManager timeManager;
        [Inject] private IGoodsManager goodsManager;
        [Inject] private IRewardView rewardView;
        [Inject] private IYesOrNoPopupView yesOrNoPopupView;
        [Inject] private ILocalizationManager localizationManager;

        private IAPViewTab currentTab;
        private List<IAPInfo> currentIAPs = new List<IAPInfo>();
        private DateTime lastRewardAdsTime;
        private SlowUpdateProc timerUpdateProc;

        public void PostResolved()
        {
            lastRewardAdsTime = timeManager.GetCurrentDateTime();
            timerUpdateProc = new SlowUpdateProc(UpdateTimers, TimerUpdateTime);
        }

        public void CreditsButtonClicked()
        {
            ShowTab(IAPViewTab.Credits);
        }

        public void GemsButtonClicked()
        {
            ShowTab(IAPViewTab.Gems);
        }

        public void PackagesButtonClicked()
        {
            ShowTab(IAPViewTab.Packages);
        }

        public void IAPWithIdClicked(string id)
        {
            iapManager.Buy(id, OnBuyResult);
        }

        public void AdsClicked(IAPViewTab tab, List<IAPReward> rewards)
        {
            if (GetRewardAdsTimeLeft() > TimeSpan.Zero || !adsManager.IsRewardReady())
            {
                return;
            }

            lastRewardAdsTime = timeManager.GetCurrentDateTime();
            adsManager.RunRewardAds(result => OnRewardAdsResult(result, rewards));
            UpdateTimers();
        }

        private void ShowTab(IAPViewTab tab)
        {
            currentTab = tab;
            currentIAPs = iapManager.GetInAppsOfType(tab);
            iapView.SetIAPs(currentIAPs);
            // Filling the list hides the ad items, so the tab is selected after it.
            iapView.SetSelectedTab(tab);
            iapView.SetAdsItem(tab, AdsClicked);
            UpdateTimers();
        }

        /// <summary>
        /// Offers with no expiry time show no countdown.
        /// </summary>
        private void UpdateTimers()
        {
            DateTime now = timeManager.GetCurrentDateTime();
            foreach (IAPInfo iapInfo in currentIAPs.Where(i => i.ExpireTime != default(DateTime)))
            {
                iapView.SetTimer(iapInfo.Id, iapInfo.ExpireTime - now);
            }

            TimeSpan adsTimeLeft = GetRewardAdsTimeLeft();
            iapView.SetAdsTimer(currentTab, adsTimeLeft);
            iapView.SetAdsReady(currentTab, adsTimeLeft <= TimeSpan.Zero && adsManager.IsRewardReady());
        }

        private TimeSpan GetRewardAdsTimeLeft()
        {
            return lastRewardAdsTime.AddSeconds(AdsManager.RewardShowMinTime) - timeManager.GetCurrentDateTime();
        }

        /// <summary>
        /// An unpaid purchase gives nothing, and the player is told so; a paid one shows its rewards
        /// and the tab again, as a one-time offer is then off sale.
        /// </summary>
        private void OnBuyResult(IAPResultEvent result)
        {
            if (!result.Success)
            {
                yesOrNoPopupView.OpenWithMessage(localizationManager.Translate("PURCHASE FAILED"),
                    localizationManager.Translate("Purchase_Failed_Description"), null, null, null,
                    localizationManager.Translate("OK"));
                return;
            }

            ShowRewards(result.RewardList);
            if (IsOpened)
            {
                ShowTab(currentTab);
            }
        }

        private void OnRewardAdsResult(AdsResult result, List<IAPReward> rewards)
        {
            if (result != AdsResult.Success)
            {
                return;
            }

            foreach (IAPReward reward in rewards)
            {
                goodsManager.GiveUniversalReward(reward.RewardType, reward.RewardCountOrId);
            }

            ShowRewards(rewards);
        }

        /// <summary>
        /// ToDictionary throws on a repeated reward type, so an offer lists each type once.
        /// </summary>
        private void ShowRewards(List<IAPReward> rewards)
        {
            rewardView.OpenWithRewards(rewards.ToDictionary(i => i.RewardType, i => i.RewardCountOrId));
        }

        private void FixedUpdate()
        {
            if (!IsOpened)
            {
                return;
            }

            timerUpdateProc.ProceedOnFixedUpdate();
        }
    }
}
