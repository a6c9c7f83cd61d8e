using System;
using UnityEngine;

namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// An offer as the shop shows it: the catalogue purchase with its store price, look and expiry
    /// time.
    /// </summary>
    public class IAPInfo
    {
        public string Id;
        public string Price;
        public Sprite ContentSprite;
        public bool IsRecommend;
        public SpecialOfferType SpecialOfferType;

        /// <summary>
        /// Localization key of the text on the special-offer highlight.
        /// </summary>
        public string SpecialOfferText;

        /// <summary>
        /// When a limited offer stops being available.
        /// </summary>
        public DateTime ExpireTime;

        public IAPInfo(SingleIAP iap)
        {
            Id = iap.Id;
            Price = iap.Price;
            ContentSprite = iap.ContentSprite;
            IsRecommend = iap.IsRecommend;
            SpecialOfferType = iap.SpecialOfferType;
            SpecialOfferText = iap.SpecialOfferText;
        }
    }
}
