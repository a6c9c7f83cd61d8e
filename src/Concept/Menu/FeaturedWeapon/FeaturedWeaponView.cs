/*
 * Unity view for the featured-weapon shop panel. Opening it sets the loadout view as the back
 * target, asks the gun-shop controller to fill the panel, and relabels the discount text. The
 * controller pushes data back through SetPrice and ShowWeapon. The preview model is kept so focus
 * changes can stop and restart the 3D preview in the same rect, and closing clears it. Buttons
 * forward purchases and details requests to the controller, or open the gun shop on a weapon
 * category.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.FeaturedWeapon
{
	public class FeaturedWeaponView : BaseView, IFeaturedWeaponView
	{
		[Inject]
		private IGunShopUIController controller;
		[Inject]
		private IModelPreviewManager modelPreviewManager;
		[Inject]
		private IGunShopView gunShopView;
		[Inject]
		private IBackButtonManager backButtonManager;
		[Inject]
		private ILoadoutView loadoutView;

		[SerializeField]
		private RectTransform gunPreviewRect;

		[SerializeField]
		private Text oldPriceText;

		[SerializeField]
		private Text newPriceText;

		[SerializeField]
		private Text discountText;

		[SerializeField]
		private Image currencyImage;

		[SerializeField]
		private Sprite goldSprite;

		[SerializeField]
		private Sprite gemSprite;

		[SerializeField]
		private RectTransform discountInformation;

		[SerializeField]
		private RectTransform soldLabel;


		/// <summary>
		/// Holds the last model from ShowWeapon, which OnFocus reuses; it is null after Close.
		/// </summary>
		private GameObject currentPrewiewModel;

		public override IUIController GetCurrrentController()
		{
			return controller;
		}

		public override ViewType GetViewType()
		{
			return ViewType.Content;
		}

		public override void Open()
		{
			base.Open();
			backButtonManager.SetBackPanel(loadoutView);
			controller.InitFeaturedWeaponPanel();
			ChangeUI();
		}

		public override void Close()
		{
			currentPrewiewModel = null;
			modelPreviewManager.StopShow();
			base.Close();
		}

		public override void OnFocus()
		{
			// Restarts the preview with the model kept from ShowWeapon, since losing focus stops
			// it.
			modelPreviewManager.StartShow(currentPrewiewModel, gunPreviewRect);
			base.OnFocus();
		}
		
		public override void OnFocusLost()
		{
			modelPreviewManager.StopShow();
			base.OnFocusLost();
		}

		public void SetPrice(string oldPiceValue, string newPiceValue, string discountValue, bool isGemCurrency)
		{
			oldPriceText.text = oldPiceValue;
			newPriceText.text = newPiceValue;

			discountText.text = discountValue;

			currencyImage.sprite = isGemCurrency ? gemSprite : goldSprite;

			// An empty discount string hides the discount block and shows the sold label; any
			// other text does the reverse.
			discountInformation.gameObject.SetActive(discountValue != string.Empty);
			soldLabel.gameObject.SetActive(discountValue == string.Empty);
		}
		
		public void ShowWeapon(GameObject previewModel)
		{
			currentPrewiewModel = previewModel;
			modelPreviewManager.StartShow(currentPrewiewModel, gunPreviewRect);
		}

		public void BuyGunWithDiscount()
		{
			controller.BuyGunWithDiscaunt();
		}
		
		public void GunTypeButtonClick(int weaponType)
		{
			// The int is cast directly to WeaponType, so button values must match that enum's
			// values.
			gunShopView.OpenOnCategory((WeaponType)weaponType);
		}

		public void TapToDetailsButtonClick()
		{
			controller.TapToDetailsButtonClicked();
		}

		private void ChangeUI()
		{
			// Walks each active RectTransform under the panel, including its own, and replaces the
			// text of a Text named DiscountText with the fixed string below, but only while that
			// text reads exactly OFF.
			var rectTransforms = gameObject.transform.GetComponentsInChildren<RectTransform>();
			
			for (int i = 0; i < rectTransforms.Length; ++i)
			{
				if (rectTransforms[i].GetComponent<Text>() != null)
				{
					if (rectTransforms[i].gameObject.name == "DiscountText" && rectTransforms[i].GetComponent<Text>().text == "OFF")
					{
						rectTransforms[i].GetComponent<Text>().text = "打折";
					}
				}
			}
		}
	}
}
