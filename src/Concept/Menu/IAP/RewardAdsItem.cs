/*
 * A reward-ads entry in the purchase list. Instead of the base click handling, it passes its tab
 * and serialized rewards to a callback stored by RegisterRewardAds.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Global.IAPManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Menu.IAP
{
    public class RewardAdsItem : IAPItem
    {
        #region Public Fields

        [SerializeField] private List<IAPReward> rewards;

        #endregion

        #region Private Fields

        private Action<IAPViewTab, List<IAPReward>> onClick;
        private IAPViewTab curTab;

        #endregion

        public void RegisterRewardAds(IAPViewTab tab, Action<IAPViewTab, List<IAPReward>> onClickCallback)
        {
            onClick = onClickCallback;
            curTab = tab;
        }

        /// <summary>
        /// RegisterRewardAds must run first; until then onClick is null and a click throws.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            onClick(curTab, rewards);
        }
    }
}
