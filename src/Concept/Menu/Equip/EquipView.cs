/*
 * Unity view for the equip pop-up. Opening it asks the controller to load a weapon or consumable
 * offer, and slot buttons forward to the controller and then close. The repaint methods, called
 * back by the controller, switch each slot between its sprite and an empty placeholder. An ad
 * banner is shown while the pop-up is open and hidden on close.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using UnityEngine;
using UnityEngine.UI;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Menu.Equip
{
	public class EquipView : BaseView, IEquipView
	{
		public Image Item1Image;
		public Image Item1EmptyImage;
		public Image Item2Image;
		public Image Item2EmptyImage;

		public Text EquipWeaponText;
		public Text EquipItemText;

		[Inject]
		private IEquipUIController controller;
		[Inject]
		private IAdsManager adsManager;


		/// <summary>
		/// Does the same as OpenWeaponEquipOffer.
		/// </summary>
		public void OpenForWeapon(int weaponID)
		{
			// Open runs before the controller call, so the base view and banner are up before the
			// repaint callbacks arrive.
			Open();
			controller.DisplayEquipWeaponOffer(weaponID);
		}

		public void OpenWeaponEquipOffer(int weaponID)
		{
			Open();
			controller.DisplayEquipWeaponOffer(weaponID);
		}

		public void OpenItemEquipOffer(GoodsType itemType)
		{
			Open();
			controller.DisplayEquipItemOffer(itemType);
		}

		public void Item1Click()
		{
			controller.EquipInFirstSlotClicked();
			Close();
		}

		public void Item2Click()
		{
			controller.EquipInSecondSlotClicked();
			Close();
		}

		public void CloseButtonClick()
		{
			Close();
		}

		public override IUIController GetCurrrentController()
		{
			return controller;
		}
		
		public override ViewType GetViewType()
		{
			return ViewType.PopUp;
		}
		
		public override void Open()
		{
			base.Open();
			adsManager.ToggleBanner(true);
		}
		
		public override void Close()
		{
			adsManager.ToggleBanner(false);
			base.Close();
		}
		
		public void ReapaintFirstItem(Sprite sprite)
		{
			// A null sprite hides the image and shows the empty placeholder instead.
			Item1Image.gameObject.SetActive(sprite != null);
			Item1EmptyImage.gameObject.SetActive(sprite == null);
			Item1Image.sprite = sprite;
		}

		public void RepaintSecondItem(Sprite sprite)
		{
			Item2Image.gameObject.SetActive(sprite != null);
			Item2EmptyImage.gameObject.SetActive(sprite == null);
			Item2Image.sprite = sprite;
		}

		public void ChangeDescriptionText(bool isWeapon)
		{
			// Exactly one of the two description texts is active at a time.
			EquipWeaponText.gameObject.SetActive(isWeapon);
			EquipItemText.gameObject.SetActive(!isWeapon);
		}
	}
}
