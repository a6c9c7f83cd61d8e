/*
 * Lets the player choose a weapon and buy or rush its upgrades, as a panel of the gun shop.
 * Opening goes from OpenOnEquipedSlot to OpenOnWeapon, which opens the panel and passes the weapon
 * id to the controller. The controller then draws the screen through RepaintWeapons and
 * RepaintUpgrades. The click handlers only forward to the controller.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Upgrade
{
	/// <summary>
	/// The upgrade screen: the weapons to choose from, the chosen weapon's model and the level of
	/// each of its upgrades, and the selected upgrade's prices, or its timer while it installs.
	/// </summary>
	public class UpgradeView : GunShopPanelView, IUpgradeView
	{
		[Inject]
		private IGoodsManager goodsManager;
		[Inject]
		private IGunShopView gunShopView;
		[Inject]
		private IPoolManager poolManager;
		[Inject]
		private ILocalizationManager localizationManager;

		public RectTransform WeaponsContent;
		public ViewGunContainer GunContainerPrefab;
		public Text WeaponNameText;

		/// <summary>
		/// One an upgrade of the weapon, in the order of its upgrades.
		/// </summary>
		public Slider[] UpgradeLevelSliders;
		public GameObject SelectedUpgradePanel;
		public GameObject BuyButtons;
		public Text GoldPriceText;
		public Text GemPriceText;
		public Text InstallTimeText;
		public GameObject TimerPanel;
		public Text TimerText;

		/// <summary>
		/// The weapon cards, kept across repaints; ViewGunContainer.ShowWeapons refills this list
		/// and RepaintWeapons then reads it by index.
		/// </summary>
		private readonly List<ViewGunContainer> gunContainers = new List<ViewGunContainer>();

		public override void Open()
		{
			// The default open shows the weapon in the first equipped slot, or the gun shop if
			// that slot is empty.
			OpenOnEquipedSlot(0);
		}

		/// <summary>
		/// An empty slot sends the player to the gun shop.
		/// </summary>
		public void OpenOnEquipedSlot(int slotIndex)
		{
			// slotIndex must be within the list of equipped weapons.
			WeaponConfig weapon = goodsManager.GetEquippedWeapons()[slotIndex];
			if (weapon == null)
			{
				gunShopView.Open();
				return;
			}

			OpenOnWeapon(weapon.ID);
		}

		public void OpenOnWeapon(int weaponId)
		{
			// The panel opens first, and only then does the controller get the weapon id to fill
			// it.
			OpenFromLoadout();
			controller.InitUpgradePanelByID(weaponId);
		}

		public void UpgradeClick(int upgradeIndex)
		{
			controller.SelectUpgrade(upgradeIndex);
		}

		public void BuyWithCoinsClick()
		{
			controller.BuyUpgradeWithCoins();
		}

		public void BuyWithGemsClick()
		{
			controller.BuyUpgradeWithGems();
		}

		public void SkipTimerClick()
		{
			controller.SkipUpgradeTimer();
		}

		public void EquipClick()
		{
			controller.OpenEquipPanel();
		}

		public void UpdateWeaponPrewiew(GameObject previewModel)
		{
			ShowPreview(previewModel);
		}

		public void RepaintWeapons(WeaponConfig[] weapons, List<WeaponConfig> boughtWeapons, int selectedWeaponId)
		{
			ViewGunContainer.ShowWeapons(gunContainers, weapons, GunContainerPrefab, WeaponsContent, poolManager, controller.SelectWeaponForUpgrade);
			// The loop expects one card per weapon after ShowWeapons, in the same order as
			// weapons.
			for (int i = 0; i < weapons.Length; i++)
			{
				// A weapon counts as bought when a bought config has the same ID, even if it is a
				// different object.
				if (!boughtWeapons.Exists(weapon => weapon.ID == weapons[i].ID))
				{
					gunContainers[i].GunImage.sprite = weapons[i].MonochromeSprite;
				}

				gunContainers[i].SetMarks(weapons[i].ID == selectedWeaponId, false);
			}
		}

		public void RepaintUpgrades(WeaponConfig weapon, int[] levels, int[] limits, int selectedUpgrade,
			WeaponUpgradeStats nextLevel, int secondsLeft)
		{
			WeaponNameText.text = localizationManager.Translate(weapon.NameKey);
			// The loop stops at the shorter of the sliders and the levels; limits must be at least
			// as long as levels.
			for (int i = 0; i < UpgradeLevelSliders.Length && i < levels.Length; i++)
			{
				UpgradeLevelSliders[i].maxValue = limits[i];
				UpgradeLevelSliders[i].value = levels[i];
			}

			SelectedUpgradePanel.SetActive(selectedUpgrade >= 0);
			// At the upgrade's limit nextLevel is null, so the buy buttons hide and the three
			// texts below go empty. While an install runs, the buttons hide too.
			BuyButtons.SetActive(nextLevel != null && secondsLeft == 0);
			GoldPriceText.text = nextLevel == null ? string.Empty : nextLevel.GoldPrice.ToString();
			GemPriceText.text = nextLevel == null ? string.Empty : nextLevel.GemPrice.ToString();
			// For example, a TimeToInstal of 3725 seconds is shown as "01:02:05".
			InstallTimeText.text = nextLevel == null ? string.Empty : TimeSpan.FromSeconds(nextLevel.TimeToInstal).ToString(@"hh\:mm\:ss");
			TimerPanel.SetActive(secondsLeft > 0);
			// The text is set even at zero and reads "00:00:00" while its panel is hidden.
			TimerText.text = TimeSpan.FromSeconds(secondsLeft).ToString(@"hh\:mm\:ss");
		}
	}
}
