/*
 * Paints the gun shop from what the controller hands it and forwards every button press to the
 * controller. Opening goes through OpenOnWeapon, whose InitGunShopPanel call brings the repaint
 * back here in a fixed order: type texts, the weapon tiles of the chosen type, the equipped ids,
 * then the chosen weapon. The equipped ids must be set before SetSelectedGun, which reads them to
 * mark the tiles.
 */
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.GunShop
{
	/// <summary>
	/// The gun shop: the weapon types, a tile for each weapon of the chosen type with the equipped
	/// ones marked, and the chosen weapon with its power, model and prices, or its use button once
	/// bought.
	/// </summary>
	public class GunShopView : GunShopPanelView, IGunShopView
	{
		[Inject]
		private IPoolManager poolManager;
		[Inject]
		private ILocalizationManager localizationManager;

		/// <summary>
		/// One a weapon type, in the order of WeaponType.
		/// </summary>
		public Text[] GunTypeButtonTexts;
		public RectTransform GunsContent;
		public ViewGunContainer GunContainerPrefab;
		public Text GunNameText;
		public Text PowerText;
		public GameObject BuyButtons;
		public Text GoldPriceText;
		public Text GemPriceText;
		public GameObject UseButton;
		public Text UseButtonText;

		private readonly List<ViewGunContainer> gunContainers = new List<ViewGunContainer>();
		private int[] equippedIds = new int[0];

		public override void Open()
		{
			// -1 tells the controller to keep the weapon it chose last; with none chosen yet, it
			// takes the first equipped weapon.
			OpenOnWeapon(-1);
		}

		public void OpenOnWeapon(int weaponId)
		{
			OpenFromLoadout();
			controller.InitGunShopPanel(weaponId);
		}

		public void OpenOnCategory(WeaponType weaponType)
		{
			// Opening first sets the type from the chosen weapon; the category click then switches
			// it and picks the first weapon of that type unless the chosen one is already of it.
			OpenOnWeapon(-1);
			controller.GunTypeButtonClicked(weaponType);
		}

		public void GunTypeButtonClick(int weaponType)
		{
			// The button's int is read as the WeaponType value.
			controller.GunTypeButtonClicked((WeaponType) weaponType);
		}

		public void UseButtonClick()
		{
			controller.UseButtonClicked();
		}

		public void BuyForGoldClick()
		{
			controller.BuyForGoldButtonClicked();
		}

		public void BuyForGemClick()
		{
			controller.BuyForGemButtonClicked();
		}

		public void RepaintChoiceGunTypePanel(WeaponType selectedType, Dictionary<WeaponType, string> typeNames)
		{
			for (int i = 0; i < GunTypeButtonTexts.Length; i++)
			{
				// Text i names the type whose value is i.
				GunTypeButtonTexts[i].text = typeNames[(WeaponType) i];
			}
		}

		public void RepaintChoiceGunPanelView(List<WeaponConfig> weapons)
		{
			ViewGunContainer.ShowWeapons(gunContainers, weapons, GunContainerPrefab, GunsContent, poolManager, controller.GunButtonClicked);
		}

		public void SetEquippedGuns(WeaponConfig[] equippedWeapons)
		{
			// Null entries, empty slots, are skipped.
			equippedIds = equippedWeapons.Where(weapon => weapon != null).Select(weapon => weapon.ID).ToArray();
		}

		/// <summary>
		/// Shows the power against the fully upgraded power, as "current/max".
		/// </summary>
		public void SetSelectedGun(WeaponConfig selectedWeapon, WeaponConfig fullyUpgradedWeapon, bool isBought, bool isEquipped)
		{
			// Marks each tile as chosen or equipped, using the ids from SetEquippedGuns.
			gunContainers.ForEach(tile => tile.SetMarks(tile.CurrentGunID == selectedWeapon.ID, equippedIds.Contains(tile.CurrentGunID)));
			GunNameText.text = localizationManager.Translate(selectedWeapon.NameKey);
			// Casts truncate, e.g. 45.7 of 80 shows "45/80".
			PowerText.text = (int) selectedWeapon[WeaponStatType.Power] + "/" + (int) fullyUpgradedWeapon[WeaponStatType.Power];
			GoldPriceText.text = selectedWeapon.GoldPrice.ToString();
			GemPriceText.text = selectedWeapon.GemPrice.ToString();
			// Either the buy buttons or the use button shows, never both.
			BuyButtons.SetActive(!isBought);
			UseButton.SetActive(isBought);
			UseButtonText.text = localizationManager.Translate(isEquipped ? "UPGRADE" : "EQUIP");
			ShowPreview(selectedWeapon.PreviewModel);
		}
	}
}
