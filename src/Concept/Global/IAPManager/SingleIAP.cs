using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// One purchase of the in-app catalogue, identified by its store id.
    /// </summary>
    [Serializable]
    public class SingleIAP
    {
        public string Id;
        public IAPViewTab Tab;
        public string Price;
        public Sprite ContentSprite;
        public bool IsRecommend;
        public SpecialOfferType SpecialOfferType;
        public string SpecialOfferText;
        public List<IAPReward> Rewards;

        /// <summary>
        /// The value of the InAppBuy analytics event.
        /// </summary>
        public string AnalyticsKey;

        /// <summary>
        /// Bought once: kept in PurchasedIAPs and off sale from then on.
        /// </summary>
        public bool IsOneTime;

        /// <summary>
        /// A timed offer (OfferHours above 0) goes on sale for that many hours once the round with
        /// UnlockRoundID is won.
        /// </summary>
        public int UnlockRoundID;
        public float OfferHours;
    }
}
