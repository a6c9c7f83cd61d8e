/*
 * Shows a limited-time in-app bundle as a pop-up when the purchase manager reports a completed
 * mission, and lets the player buy it or dismiss it. After injection the view registers
 * OnMissionComplite with the IAP manager. That callback picks the first new bundle, fills in its
 * icon and price, and opens the view. While the view is open, Update drives a throttled timer that
 * counts down to the bundle's expiry and closes the view at zero. A successful purchase sends the
 * rewards to the reward view, and either outcome closes the pop-up.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Injectro.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.LimitedOffer
{
    public class LimitedOfferView : BaseView, ILimitedOfferView
    {
        /// <summary>
        /// Passed to SlowUpdateProc together with UpdateTimer, so the countdown text is not rebuilt
        /// every frame.
        /// </summary>
        private const float SlowUpdateTime = .5f;

        [SerializeField] private Image packIcon;
        [SerializeField] private Text packPriceText;
        [SerializeField] private Text timerText;

        [Inject] private IPoolManager poolManager;
        [Inject] private ITimeManager timeManager;
        [Inject] private IGoodsManager goodsManager;
        [Inject] private IIAPManager iAPManager;
        [Inject] private IRewardView rewardView;


        private List<IAPInfo> newAvailableBundles;
        /// <summary>
        /// Set only by OnMissionComplite; AcceptButtonClick and UpdateTimer read it, so both depend
        /// on an offer having been opened first.
        /// </summary>
        private IAPInfo currentBundle;
        private SlowUpdateProc slowUpdate;
        private int secondsLeft;

        public override IUIController GetCurrrentController()
        {
            return null;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        public void AcceptButtonClick()
        {
            iAPManager.Buy(currentBundle.Id, OnBuyResult);
        }

        public void DeclineButtonClick()
        {
            Close();
        }

        public override void PostResolved()
        {
            base.PostResolved();
            iAPManager.SetMissionCompliteAction(OnMissionComplite);
        }

        private void Awake()
        {
            slowUpdate = new SlowUpdateProc(UpdateTimer, SlowUpdateTime);
        }

        private void Update()
        {
            slowUpdate.ProceedOnFixedUpdate();
        }

        private void OpenForCurrentBundle()
        {
            Open();
            UpdatePackIcon(currentBundle.ContentSprite);
            UpdatePrice(currentBundle.Price);
        }

        private void UpdatePackIcon(Sprite icon)
        {
            packIcon.sprite = icon;
        }

        private void UpdatePrice(string price)
        {
            packPriceText.text = price;
        }

        private void UpdateTimer()
        {
            if (!IsOpened)
            {
                return;
            }
            // TimeSpan ticks are 100 ns, so dividing by 10,000,000 gives whole seconds, truncated
            // toward zero.
            secondsLeft = (int)((currentBundle.ExpireTime - timeManager.GetCurrentDateTime()).Ticks / 10_000_000);

            if (secondsLeft <= 0)
            {
                Close();
            }
            // Hours, minutes and seconds: 3725 seconds gives 3725/3600 = 1, then 125/60 = 2 and
            // 125%60 = 5, shown as 01:02:05.
            timerText.text = string.Format("{0:00}:{1:00}:{2:00}", secondsLeft / 3600, secondsLeft % 3600 / 60, secondsLeft % 3600 % 60);
        }

        private void OnBuyResult(IAPResultEvent e)
        {
            if (!e.Success)
            {
                Close();
                return;
            }
            // ToDictionary throws if two rewards share a RewardType, so each type must appear only
            // once in the list.
            rewardView.OpenWithRewards(e.RewardList.ToDictionary(i => i.RewardType, i => i.RewardCountOrId));
            Close();
        }

        private void OnMissionComplite()
        {
            newAvailableBundles = iAPManager.GetNewAvailableRewards();
            if (newAvailableBundles != null && newAvailableBundles.Count > 0)
            {
                currentBundle = newAvailableBundles[0];
                OpenForCurrentBundle();
                // Removing the shown bundle from the new list keeps a later mission callback from
                // offering it again; each call shows only the first new bundle.
                iAPManager.RemoveRewardFromNewList(currentBundle);
            }
        }
    }
}
