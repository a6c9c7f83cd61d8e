/*
 * Popup view for daily rewards. It lays out one pooled day card per day, each holding pooled
 * reward icons, across the Rows containers. At the controller's request it switches between the
 * countdown panel, the claim button and an internet error panel. Everything it takes from the pool
 * is tracked and handed back by Clear, which the controller calls before each rebuild and Close
 * calls on the way out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Global.Ads;

namespace Brarorix.Concept.Menu.DailyReward {
    public class DailyRewardView : BaseView, IDailyRewardView {
        /// <summary>
        /// The most reward icons a row may hold before day cards wrap to the next row.
        /// </summary>
        private const int MaxRewardsInRow = 4;
        public DayRewardUIItem DayRewardUIItemPrefab;
        public RewardUIInfo RewardUIInfoPrefab;

        public Text TimerText;
        public GameObject TimerPanel;
        public GameObject AcceptButtonPanel;
        public List<RectTransform> Rows;
        public GameObject NoInternetErrorPanel;
        [Inject]
        private IDailyRewardUIController dailyRewardController;
        [Inject]
        private IPoolManager poolManager;
        [Inject]
        private IAdsManager adsManager;

        /// <summary>
        /// Pooled instances handed out by SetRewards, so that Clear can return them.
        /// </summary>
        private List<RewardUIInfo> fullRewardUIInfoList = new List<RewardUIInfo>();
        private List<DayRewardUIItem> fullDayRewardUIItemList = new List<DayRewardUIItem>();

        public override IUIController GetCurrrentController() {
            return dailyRewardController;
        }

        public override ViewType GetViewType() {
            return ViewType.PopUp;
        }

        /// <summary>
        /// Rows fill in order, and a day whose icons would push the row past four starts a new row.
        /// Example: days with 2, 2 and 1 rewards put the first two days in row 0 (4 icons) and the
        /// third in row 1.
        /// </summary>
        public void SetRewards(List<DayRewardInfo> rewardByDayList) {
            var rowIndex = 0;
            var currentRewardsInfoCount = 0;

            // This starts as true so that day 1 is the current day when nothing is accepted. After
            // that it holds the previous day's state, so the first unaccepted day that follows an
            // accepted one gets the current border.
            bool isLastDayAccepted = true;

            for(int i = 0; i < rewardByDayList.Count; i++) {
                currentRewardsInfoCount += rewardByDayList[i].Rewards.Count;
                if(currentRewardsInfoCount > MaxRewardsInRow) {
                    rowIndex++;
                    currentRewardsInfoCount = rewardByDayList[i].Rewards.Count;
                }

                var singleDayRewards = new List<RewardUIInfo>(MaxRewardsInRow);

                for(int j = 0; j < rewardByDayList[i].Rewards.Count; j++) {
                    var rewardInfo = poolManager.GetFromPool(RewardUIInfoPrefab);
                    rewardInfo.SetReward(rewardByDayList[i].Rewards[j]);

                    singleDayRewards.Add(rewardInfo);
                    fullRewardUIInfoList.Add(rewardInfo);
                }

                var dayItem = poolManager.GetFromPool(DayRewardUIItemPrefab);
                dayItem.SetItem(singleDayRewards, rewardByDayList[i].IsAccepted, i + 1, isLastDayAccepted && !rewardByDayList[i].IsAccepted);
                dayItem.transform.SetParent(Rows[rowIndex]);
                // SetParent keeps the world transform by default, so scale and position are reset
                // to fit the row.
                dayItem.transform.localScale = Vector3.one;
                dayItem.transform.localPosition = Vector3.zero;
                fullDayRewardUIItemList.Add(dayItem);

                isLastDayAccepted = rewardByDayList[i].IsAccepted;
                // This runs after every day card is placed. It relabels child Text objects named
                // "Text" whose content is exactly "Day".
                ChangeUI();
            }
        }

        public override void Open() {
            base.Open();
            // The banner ad is hidden while the popup is shown.
            adsManager.ToggleBanner(false);
        }

        public override void Close() {
            Clear();
            base.Close();
        }

        public void SetInternetError() {
            TimerPanel.SetActive(false);
            AcceptButtonPanel.SetActive(false);
            NoInternetErrorPanel.SetActive(true);
        }

        public void Clear() {
            // Every pooled instance is returned and forgotten, and the error panel is hidden, so a
            // later SetRewardAvailable call decides which panel shows.
            fullRewardUIInfoList.ForEach(item => poolManager.ReturnToPool(item));
            fullDayRewardUIItemList.ForEach(item => poolManager.ReturnToPool(item));
            fullRewardUIInfoList.Clear();
            fullDayRewardUIItemList.Clear();
            NoInternetErrorPanel.SetActive(false);
        }

        public void SetRewardAvailable(bool isAvailable) {
            TimerPanel.SetActive(!isAvailable);
            AcceptButtonPanel.SetActive(isAvailable);
        }

        public void SetTimer(string timerText) {
            TimerText.text = timerText;
        }

        public void GetRewardButtonPressed() {
            dailyRewardController.GetRewardButtonPressed();
        }

        void ChangeUI()
        {
            // GetComponentsInChildren includes this object itself and, by default, only active
            // children.
            RectTransform[] childs = gameObject.transform.GetComponentsInChildren<RectTransform>();
            for (int i = 0; i < childs.Length; i++)
            {
                if (childs[i].GetComponent<Text>() != null)
                {
                    if (childs[i].gameObject.name == "Text")
                    {
                        if (childs[i].GetComponent<Text>().text == "Day")
                            childs[i].GetComponent<Text>().text = "天数";
                    }
                }
            }
        }
    }
}
