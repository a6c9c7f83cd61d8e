using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.IAP
{
    /// <summary>
    /// One offer tile of the shop: content picture, price, recommended mark, special-offer
    /// highlight and a countdown. A click passes the offer id to the callback given with the offer.
    /// </summary>
    public class IAPItem : MonoBehaviour, IPointerClickHandler
    {
        #region Public Fields

        [SerializeField] private Image contentImage;
        [SerializeField] private Text priceText;
        [SerializeField] private GameObject recommendedMark;
        [SerializeField] private Image specialOfferBackground;
        [SerializeField] private Text specialOfferText;
        [SerializeField] private GameObject timerPanel;
        [SerializeField] private Text timerText;
        [SerializeField] private GameObject inactiveOverlay;

        /// <summary>
        /// Store id of the offer shown.
        /// </summary>
        public string curId;

        #endregion

        #region Private Fields

        private Action<string> onClick;

        #endregion

        /// <summary>
        /// Sets everything the tile shows, so a pooled tile keeps nothing of its previous offer; the
        /// countdown stays hidden until SetTimer gives it a time.
        /// </summary>
        public void SetInAppItem(string id, string price, Sprite contentSprite, bool isRecommend,
            Color specialOfferColor, string offerText, Action<string> onClickCallback)
        {
            curId = id;
            priceText.text = price;
            contentImage.sprite = contentSprite;
            recommendedMark.SetActive(isRecommend);
            specialOfferBackground.color = specialOfferColor;
            specialOfferText.text = offerText;
            onClick = onClickCallback;
            timerPanel.SetActive(false);
        }

        /// <summary>
        /// Shows the time left as hours, minutes and seconds, e.g. 3725 seconds as "01:02:05"; zero or
        /// less hides the countdown.
        /// </summary>
        public void SetTimer(TimeSpan time)
        {
            bool isRunning = time > TimeSpan.Zero;
            timerPanel.SetActive(isRunning);
            if (isRunning)
            {
                timerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int) time.TotalHours, time.Minutes,
                    time.Seconds);
            }
        }

        /// <summary>
        /// An inactive tile is covered by its overlay; it still receives clicks.
        /// </summary>
        public void SetActiveState(bool isActive)
        {
            inactiveOverlay.SetActive(!isActive);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(curId);
            }
        }
    }
}
