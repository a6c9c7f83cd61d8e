/*
 * Popup that offers one weapon at a random discount paid in crystals. OpenForWeapon opens the
 * view, which shows the ad banner and swaps some labels for Chinese text. It then loads the
 * weapon's base and max-upgrade configs, draws a discount, and fills in the price and power texts.
 * Accepting buys through the gun shop controller if the crystal balance covers the discounted
 * price, and otherwise shows a not-enough-currency popup. Declining opens a confirmation popup
 * with Close as one callback. The 3D preview starts on focus and when the offer is built, and
 * stops on focus loss.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.OneTimeOffer
{
  public class OneTimeOfferView : BaseView, IOneTimeOfferView
  {
    [Inject]
    private IWeaponManager weaponManager;
    [Inject]
    private IGoodsManager goodsManager;
    [Inject]
    private IGunShopUIController gunShopUIController;
    [Inject]
    private IModelPreviewManager modelPreviewManager;
    [Inject]
    private IYesOrNoPopupView yesNoPopup;
    [Inject]
    private ILocalizationManager localizationManager;
    [Inject]
    private IAdsManager adsManager;

    [SerializeField]
    private RectTransform gunPreviewRect;
    /// <summary>
    /// The draw picks an index uniformly, so repeated values weight it: 10 wins 3 of 6 draws, 20
    /// wins 2, and 30 wins 1.
    /// </summary>
    [SerializeField]
    private int[] possibleSales = { 10, 10, 10, 20, 20, 30 };
    [SerializeField]
    private Text oldPriceText;
    [SerializeField]
    private Text newPriceText;
    [SerializeField]
    private Text discountText;
    [SerializeField]
    private Text powerText;

    /// <summary>
    /// Stays null until InitOneTimeOffer runs, which is why OnFocus checks it.
    /// </summary>
    private WeaponConfig currentConfig;
    private WeaponConfig fullUpgradedConfig;
    private int oldPrice;
    private int newPrice;
    private int discount;

    public override void Open()
    {
      base.Open();
      adsManager.ToggleBanner(true);
      ChangeUI();        
    }

    public override void Close()
    {
      adsManager.ToggleBanner(false);
      base.Close();
    }

    public override void OnFocus()
    {
      base.OnFocus();
      if (currentConfig == null)
      {
        return;
      }
      modelPreviewManager.StartShow(currentConfig.PreviewModel, gunPreviewRect);
    }

    public override void OnFocusLost()
    {
      base.OnFocusLost();
      modelPreviewManager.StopShow();
    }

    public override IUIController GetCurrrentController()
    {
      return null;
    }

    public override ViewType GetViewType()
    {
      return ViewType.PopUp;
    }

    public void OpenForWeapon(int weaponID)
    {
      // If opening fires OnFocus before the offer is built, the null check skips the preview, and
      // UpdateView starts it afterwards.
      Open();
      InitOneTimeOffer(weaponID);
    }

    public void DeclineButtonClick()
    {
      var headerText = localizationManager.Translate("ARE YOU SURE?");
      var message = localizationManager.Translate("One_Time_Offer_Description");
      var noText = localizationManager.Translate("NO");
      var yesText = localizationManager.Translate("YES");
      yesNoPopup.OpenWithMessage(headerText, message, null, Close, noText, yesText);
    }

    public void AcceptButtonClick()
    {
      // The balance is compared against the discounted price, not the old one.
      if (goodsManager.GetGoodsValue<int>(GoodsType.Crystalls) < newPrice)
      {
        yesNoPopup.OpenNotEnoghCurrencyPopup(true);
        return;
      }
      gunShopUIController.BuyGun(GoodsType.Crystalls, newPrice, currentConfig.ID);
      Close();
    }

    private void InitOneTimeOffer(int weaponID)
    {
      currentConfig = weaponManager.GetWeapon(weaponID, new int[6]);
      // The base config and the max-upgrade config supply the two halves of the power text.
      fullUpgradedConfig = weaponManager.GetWeaponWithMaxUpgrades(weaponID);
      discount = GetSale();
      oldPrice = (int)currentConfig.GemPrice;
      // Integer math truncates the discount amount. For example, 250 at 30 gives 250 - 7500/100 =
      // 175, and 95 at 10 gives 95 - 950/100 = 95 - 9 = 86.
      newPrice = oldPrice - oldPrice * discount / 100;
      UpdateView();
    }

    private void UpdateView()
    {
      modelPreviewManager.StartShow(currentConfig.PreviewModel, gunPreviewRect);
      // Shows the first stat as current/max, with each value truncated to int.
      powerText.text = ((int)currentConfig.Stats[0].Value).ToString() + "/" + ((int)fullUpgradedConfig.Stats[0].Value).ToString();
      oldPriceText.text = oldPrice.ToString();
      newPriceText.text = newPrice.ToString();
      // Only a minus sign is prepended, and no percent sign is added.
      discountText.text = "-" + discount.ToString();
    }

    private int GetSale()
    {
      // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
      // Length - 1.
      return possibleSales[Random.Range(0, possibleSales.Length)];
    }

    private void ChangeUI()
    {
      // Walks every active RectTransform under this popup, including itself. A label is replaced
      // only when both its object name and its current English text match, so reopening leaves
      // already-swapped labels alone. Every text found is also logged.
      RectTransform[] ts = gameObject.transform.GetComponentsInChildren<RectTransform>();
      for (int i = 0; i < ts.Length; ++i)
      {
        if (ts[i].GetComponent<Text>() != null)
        {
          Debug.Log("打折 " + ts[i].name + " " + ts[i].GetComponent<Text>().text);
          if (ts[i].gameObject.name == "Label" && ts[i].GetComponent<Text>().text == "POWER:")
          {
            ts[i].GetComponent<Text>().text = "力量:";
          }
          else if (ts[i].gameObject.name == "DiscountText" && ts[i].GetComponent<Text>().text == "OFF")
          {
            ts[i].GetComponent<Text>().text = "打折";
          }
          else if (ts[i].gameObject.name == "PanelLabel" && ts[i].GetComponent<Text>().text == "ONE TIME OFFER!")
          {
            ts[i].GetComponent<Text>().text = "限时打折!";
          }
          else if (ts[i].gameObject.name == "HeaderMessage" && ts[i].GetComponent<Text>().text == "M635")
          {
            ts[i].GetComponent<Text>().text = "狙击枪";
          }
        }
      }
    }

  }
}
