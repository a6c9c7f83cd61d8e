/*
 * Shows the in-app purchase popup: pooled purchase items in a scroll list, three tab buttons, and
 * reward-ads items for the credits and gems tabs. Open and the tab button handlers pass the chosen
 * tab to the injected controller, while the public setters take the items, timers and ads state to
 * display. Shown items are kept in a dictionary keyed by purchase id so SetTimer can reach them.
 * Clear, run by both SetIAPs and Close, returns each item to the pool and hides both ads items.
 * The ads setters ignore the packages tab.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.IAP
{
    public class IAPView : BaseView, IIAPView
    {
        #region Public Fields

        [SerializeField] private RectTransform InAppItemsPlace;
        [SerializeField] private IAPItem iapItemPrefab;

        [SerializeField] private ScrollRect scrollRect;

        /// <summary>
        /// Tints chosen by SpecialOfferType in SetIAPs; Disabled keeps Color.clear.
        /// </summary>
        [SerializeField] private Color GreenSpecialOfferBgColor;
        [SerializeField] private Color BlueSpecialOfferBgColor;
        [SerializeField] private Color YellowSpecialOfferBgColor;

        /// <summary>
        /// SetSelectedTab gives exactly one of these the selected sprite.
        /// </summary>
        [SerializeField] private Image CreditsButtonImage;
        [SerializeField] private Image GemsButtonImage;
        [SerializeField] private Image PackagesButtonImage;

        [SerializeField] private Sprite SelectedButtonSprite;
        [SerializeField] private Sprite DeselectedButtonSprite;

        [SerializeField] private RewardAdsItem GemsAdsItem;
        [SerializeField] private RewardAdsItem CreditsAdsItem;

        #endregion

        #region Injected Fields

        #pragma warning disable 649

        [Inject] private IIAPUIController iapUIController;
        [Inject] private IPoolManager poolManager;
        [Inject] private ILocalizationManager localizationManager;
        [Inject] private IAnalyticsManager analyticsManager;

        #pragma warning restore

        #endregion

        #region Private Fields

        /// <summary>
        /// Shown items by purchase id, filled in SetIAPs and emptied by Clear; Dictionary.Add
        /// throws if an id repeats.
        /// </summary>
        private readonly IDictionary<string, IAPItem> curIAPDictionary = new Dictionary<string, IAPItem>();

        #endregion

        public override IUIController GetCurrrentController()
        {
            return iapUIController;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }

        /// <summary>
        /// Clear runs first so pooled items go back to the pool before the view closes.
        /// </summary>
        public override void Close()
        {
            Clear();
            base.Close();
        }

        /// <summary>
        /// After base.Open, this notifies the controller of the chosen tab, then updates the
        /// sprites and ads visibility and sends the InAppOpen event. An out-of-range tab throws
        /// after the view is already open.
        /// </summary>
        public void Open(IAPViewTab tab)
        {
            Debug.Log("商店界面");
            ZsfzSdkObject.AllGGTimeChaPin();
            base.Open();
            switch (tab)
            {
                case IAPViewTab.Credits:
                    iapUIController.CreditsButtonClicked();
                    break;
                case IAPViewTab.Gems:
                    iapUIController.GemsButtonClicked();
                    break;
                case IAPViewTab.Packages:
                    iapUIController.PackagesButtonClicked();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("tab", tab, null);
            }

            SetSelectedTab(tab);
            analyticsManager.SendEventReliable(AnalyticsEventType.InAppOpen);
        }

        /// <summary>
        /// The bound callback later receives this tab and the ads item's serialized rewards;
        /// Packages is a no-op.
        /// </summary>
        public void SetAdsItem(IAPViewTab vewTab, Action<IAPViewTab, List<IAPReward>> onClick)
        {
            switch (vewTab)
            {
                case IAPViewTab.Credits:
                    CreditsAdsItem.RegisterRewardAds(vewTab, onClick);
                    break;
                case IAPViewTab.Gems:
                    GemsAdsItem.RegisterRewardAds(vewTab, onClick);
                    break;
                case IAPViewTab.Packages:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("vewTab", vewTab, null);
            }
        }

        public void SetAdsTimer(IAPViewTab vewTab, TimeSpan time)
        {
            switch (vewTab)
            {
                case IAPViewTab.Credits:
                    CreditsAdsItem.SetTimer(time);
                    break;
                case IAPViewTab.Gems:
                    GemsAdsItem.SetTimer(time);
                    break;
                case IAPViewTab.Packages:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("vewTab", vewTab, null);
            }
        }

        /// <summary>
        /// Starts with Clear. For each entry it then takes a pooled item, fills it with the price,
        /// sprite, recommend flag, tint and translated offer text, and wires its click to the
        /// controller's IAPWithIdClicked. An empty list leaves the view empty, and an unknown
        /// SpecialOfferType throws partway through the loop.
        /// </summary>
        public void SetIAPs(IList<IAPInfo> inappList)
        {
            Clear();
            for (var i = 0; i < inappList.Count; i++)
            {
                IAPInfo iapInfo = inappList[i];
                IAPItem item = poolManager.GetFromPool(iapItemPrefab);

                Color color = Color.clear;
                switch (iapInfo.SpecialOfferType)
                {
                    case SpecialOfferType.GreenBg:
                        color = GreenSpecialOfferBgColor;
                        break;
                    case SpecialOfferType.BlueBg:
                        color = BlueSpecialOfferBgColor;
                        break;
                    case SpecialOfferType.YellowBg:
                        color = YellowSpecialOfferBgColor;
                        break;
                    case SpecialOfferType.Disabled:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                item.SetInAppItem(iapInfo.Id,
                    iapInfo.Price,
                    iapInfo.ContentSprite,
                    iapInfo.IsRecommend,
                    color,
                    localizationManager.Translate(iapInfo.SpecialOfferText),
                    iapUIController.IAPWithIdClicked);

                // SetParent keeps the world transform by default, so scale and local position are
                // reset to sit in the parent's layout.
                RectTransform itemRect = item.GetComponent<RectTransform>();
                itemRect.SetParent(InAppItemsPlace);
                itemRect.localScale = Vector3.one;
                itemRect.localPosition = Vector3.zero;

                // The item is added before the hide check, so a hidden item is still returned to
                // the pool by Clear and reachable by SetTimer.
                curIAPDictionary.Add(iapInfo.Id, item);

                // This product id stays tracked but its object is deactivated, so it does not show
                // in the list.
                if (iapInfo.Id == "com.brarorix.concept.pack_t2_ftp")
                {
                    itemRect.gameObject.SetActive(false);
                }
            }

            // Gives the list a horizontal push after rebuilding; ScrollRect decays this velocity
            // over time when inertia is on and zeroes it otherwise.
            scrollRect.velocity = new Vector2(5000, 0);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id not shown by the last SetIAPs.
        /// </summary>
        public void SetTimer(string id, TimeSpan time)
        {
            curIAPDictionary[id].SetTimer(time);
        }

        /// <summary>
        /// Readiness goes to the tab's ads item through SetActiveState; Packages is ignored.
        /// </summary>
        public void SetAdsReady(IAPViewTab viewTab, bool isReady)
        {
            switch (viewTab)
            {
                case IAPViewTab.Credits:
                    CreditsAdsItem.SetActiveState(isReady);
                    break;
                case IAPViewTab.Gems:
                    GemsAdsItem.SetActiveState(isReady);
                    break;
                case IAPViewTab.Packages:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("viewTab", viewTab, null);
            }
        }


        /// <summary>
        /// The other tab's ads item is always hidden, and the current tab's one is shown unless
        /// ZsfzSdkObject.GGInt equals "0". Packages hides both. Open calls this after notifying the
        /// controller.
        /// </summary>
        public void SetSelectedTab(IAPViewTab vewTab)
        {
            switch (vewTab)
            {
                case IAPViewTab.Credits:
                    CreditsButtonImage.sprite = SelectedButtonSprite;
                    GemsButtonImage.sprite = DeselectedButtonSprite;
                    PackagesButtonImage.sprite = DeselectedButtonSprite;
                    if (ZsfzSdkObject.GGInt=="0")
                    {
                        CreditsAdsItem.gameObject.SetActive(false);
                    }
                    else
                    {
                        CreditsAdsItem.gameObject.SetActive(true);
                    }
                    GemsAdsItem.gameObject.SetActive(false);
                    break;
                case IAPViewTab.Gems:
                    CreditsButtonImage.sprite = DeselectedButtonSprite;
                    GemsButtonImage.sprite = SelectedButtonSprite;
                    PackagesButtonImage.sprite = DeselectedButtonSprite;
                    CreditsAdsItem.gameObject.SetActive(false);
                    if (ZsfzSdkObject.GGInt=="0")
                    {
                        GemsAdsItem.gameObject.SetActive(false);
                    }
                    else
                    {
                        GemsAdsItem.gameObject.SetActive(true);
                    }
                    break;
                case IAPViewTab.Packages:
                    CreditsButtonImage.sprite = DeselectedButtonSprite;
                    GemsButtonImage.sprite = DeselectedButtonSprite;
                    PackagesButtonImage.sprite = SelectedButtonSprite;

                    CreditsAdsItem.gameObject.SetActive(false);
                    GemsAdsItem.gameObject.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("vewTab", vewTab, null);
            }
        }

        /// <summary>
        /// These tab button handlers only notify the controller; unlike Open, they do not call
        /// SetSelectedTab here.
        /// </summary>
        public void CreditsButtonClicked()
        {
            iapUIController.CreditsButtonClicked();
        }

        public void GemsButtonClicked()
        {
            iapUIController.GemsButtonClicked();
        }

        public void PackagesButtonClicked()
        {
            iapUIController.PackagesButtonClicked();
        }

        /// <summary>
        /// Items go back to the pool before the dictionary is emptied, because their references
        /// would otherwise be lost. The ads items are hidden whatever the tab.
        /// </summary>
        private void Clear()
        {
            foreach (IAPItem iapItem in curIAPDictionary.Values)
            {
                poolManager.ReturnToPool(iapItem);
            }

            curIAPDictionary.Clear();
            CreditsAdsItem.gameObject.SetActive(false);
            GemsAdsItem.gameObject.SetActive(false);
        }

        /// <summary>
        /// Logs curId for each child that has a RewardAdsItem; GetComponentsInChildren without
        /// includeInactive skips inactive objects.
        /// </summary>
        private void ChangeUI()
        {
            RectTransform[] RectTransforms = base.gameObject.transform.GetComponentsInChildren<RectTransform>();
            for (var i = 0; i < RectTransforms.Length; i++)
            {
                if (RectTransforms[i].GetComponent<RewardAdsItem>() != null)
                {
                    Debug.Log("商品道具 "+RectTransforms[i].GetComponent<RewardAdsItem>().curId);
                }
            }
        }
    }
}
