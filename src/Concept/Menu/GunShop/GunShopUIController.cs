using System;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.GunShop
{
	/// <summary>
	/// Logic of the featured weapon, gun shop and upgrade screens, which share one chosen weapon:
	/// buying a weapon after a confirmation, equipping or upgrading a bought one, and the weapon's
	/// upgrades, bought with coins to install over time or with gems at once.
	/// </summary>
	[Singleton]
	public class GunShopUIController : BaseUIController, IGunShopUIController
	{
		private const float UpgradeTimerPeriod = 1f;

		[Inject]
		private IGunShopView gunShopView;
		[Inject]
		private IUpgradeView upgradeView;
		[Inject]
		private IFeaturedWeaponView featuredWeaponView;
		[Inject]
		private IEquipView equipView;
		[Inject]
		private IGoodsManager goodsManager;
		[Inject]
		private IWeaponManager weaponManager;
		[Inject]
		private IGunShopManager gunShopManager;
		[Inject]
		private IYesOrNoPopupView yesOrNoPopupView;
		[Inject]
		private ILocalizationManager localizationManager;
		[Inject]
		private ITimeManager timeManager;

		/// <summary>
		/// -1 until a weapon is chosen; the first equipped one is shown then.
		/// </summary>
		private int selectedWeaponId = -1;
		private WeaponType selectedType;
		private int selectedUpgrade = -1;

		/// <summary>
		/// Repaints the panel shown last, when the focus comes back to it from a pop-up.
		/// </summary>
		private Action repaintShownPanel;
		private SlowUpdateProc upgradeTimerUpdate;

		public override void OnFocus()
		{
			base.OnFocus();
			repaintShownPanel?.Invoke();
		}

		public override void OnClose()
		{
			base.OnClose();
			repaintShownPanel = null;
		}

		public void InitFeaturedWeaponPanel()
		{
			repaintShownPanel = InitFeaturedWeaponPanel;
			WeaponConfig weapon = GetWeapon(gunShopManager.GetWeaponOnSale());
			bool isGemCurrency = weapon.GemPrice > 0;
			int price = (int) (isGemCurrency ? weapon.GemPrice : weapon.GoldPrice);
			string discount = IsBought(weapon.ID) ? string.Empty : "-" + gunShopManager.GetSaleValue() + "%";
			featuredWeaponView.SetPrice(price.ToString(), DiscountPrice(price).ToString(), discount, isGemCurrency);
			featuredWeaponView.ShowWeapon(weapon.PreviewModel);
		}

		public void BuyGunWithDiscaunt()
		{
			WeaponConfig weapon = GetWeapon(gunShopManager.GetWeaponOnSale());
			bool isGemCurrency = weapon.GemPrice > 0;
			int price = (int) (isGemCurrency ? weapon.GemPrice : weapon.GoldPrice);
			ConfirmBuy(weapon, isGemCurrency ? GoodsType.Crystalls : GoodsType.Money, DiscountPrice(price));
		}

		public void TapToDetailsButtonClicked()
		{
			gunShopView.OpenOnWeapon(gunShopManager.GetWeaponOnSale());
		}

		public void BuyGun(GoodsType currencyType, int price, int weaponId)
		{
			if (Pay(currencyType, price))
			{
				goodsManager.AddBoughtWeapon(weaponId);
			}
		}

		/// <summary>
		/// -1 keeps the weapon chosen last.
		/// </summary>
		public void InitGunShopPanel(int weaponId)
		{
			repaintShownPanel = RepaintGunShop;
			if (weaponId >= 0)
			{
				selectedWeaponId = weaponId;
			}

			selectedType = GetWeapon(SelectedWeaponId()).Type;
			RepaintGunShop();
		}

		/// <summary>
		/// The chosen weapon stays chosen if it is of that type, else the first one of the type is.
		/// </summary>
		public void GunTypeButtonClicked(WeaponType weaponType)
		{
			selectedType = weaponType;
			WeaponConfig firstOfType = weaponManager.GetAllWeapons().FirstOrDefault(weapon => weapon.Type == weaponType);
			if (firstOfType != null && GetWeapon(SelectedWeaponId()).Type != weaponType)
			{
				selectedWeaponId = firstOfType.ID;
			}

			RepaintGunShop();
		}

		public void GunButtonClicked(int weaponId)
		{
			selectedWeaponId = weaponId;
			RepaintGunShop();
		}

		/// <summary>
		/// An equipped weapon goes to its upgrades, a bought one to the offer to equip it.
		/// </summary>
		public void UseButtonClicked()
		{
			int weaponId = SelectedWeaponId();
			if (IsEquipped(weaponId))
			{
				upgradeView.OpenOnWeapon(weaponId);
			}
			else if (IsBought(weaponId))
			{
				equipView.OpenWeaponEquipOffer(weaponId);
			}
		}

		public void BuyForGemButtonClicked()
		{
			WeaponConfig weapon = GetWeapon(SelectedWeaponId());
			ConfirmBuy(weapon, GoodsType.Crystalls, (int) weapon.GemPrice);
		}

		public void BuyForGoldButtonClicked()
		{
			WeaponConfig weapon = GetWeapon(SelectedWeaponId());
			ConfirmBuy(weapon, GoodsType.Money, (int) weapon.GoldPrice);
		}

		public void InitUpgradePanelByID(int weaponId)
		{
			repaintShownPanel = RepaintUpgrades;
			selectedWeaponId = weaponId;
			selectedUpgrade = -1;
			upgradeView.UpdateWeaponPrewiew(GetWeapon(weaponId).PreviewModel);
			upgradeView.RepaintWeapons(weaponManager.GetAllWeapons(), goodsManager.GetBoughtWeapons(), weaponId);
			RepaintUpgrades();
		}

		public void SelectUpgrade(int upgradeIndex)
		{
			selectedUpgrade = upgradeIndex;
			RepaintUpgrades();
		}

		public void BuyUpgradeWithCoins()
		{
			BuyUpgrade(GoodsType.Money);
		}

		public void BuyUpgradeWithGems()
		{
			BuyUpgrade(GoodsType.Crystalls);
		}

		public void SkipUpgradeTimer()
		{
			if (FindUpgradeInProgress(out _))
			{
				gunShopManager.InstalUpgrade(selectedWeaponId, selectedUpgrade, 0f);
				RepaintUpgrades();
			}
		}

		/// <summary>
		/// A weapon not bought yet is shown in the gun shop.
		/// </summary>
		public void SelectWeaponForUpgrade(int weaponId)
		{
			if (IsBought(weaponId))
			{
				InitUpgradePanelByID(weaponId);
				return;
			}

			selectedWeaponId = weaponId;
			gunShopView.Open();
		}

		public void OpenEquipPanel()
		{
			equipView.OpenWeaponEquipOffer(SelectedWeaponId());
		}

		private void Start()
		{
			upgradeTimerUpdate = new SlowUpdateProc(RepaintUpgrades, UpgradeTimerPeriod);
		}

		/// <summary>
		/// The upgrade screen counts down the upgrade that installs.
		/// </summary>
		private void Update()
		{
			if (repaintShownPanel == RepaintUpgrades)
			{
				upgradeTimerUpdate.ProceedOnFixedUpdate();
			}
		}

		private void ConfirmBuy(WeaponConfig weapon, GoodsType currencyType, int price)
		{
			if (IsBought(weapon.ID))
			{
				return;
			}

			string message = localizationManager.Translate("BUY") + " " + localizationManager.Translate(weapon.NameKey) + ": " + price;
			yesOrNoPopupView.OpenWithMessage(localizationManager.Translate("ARE YOU SURE?"), message, null, () =>
			{
				BuyGun(currencyType, price, weapon.ID);
				repaintShownPanel?.Invoke();
			}, localizationManager.Translate("NO"), localizationManager.Translate("YES"));
		}

		private void RepaintGunShop()
		{
			int weaponId = SelectedWeaponId();
			var typeNames = Enum.GetValues(typeof(WeaponType)).Cast<WeaponType>()
				.ToDictionary(type => type, type => localizationManager.Translate(type.ToString()));
			gunShopView.RepaintChoiceGunTypePanel(selectedType, typeNames);
			gunShopView.RepaintChoiceGunPanelView(weaponManager.GetAllWeapons().Where(weapon => weapon.Type == selectedType).ToList());
			gunShopView.SetEquippedGuns(goodsManager.GetEquippedWeapons());
			gunShopView.SetSelectedGun(GetWeapon(weaponId), weaponManager.GetWeaponWithMaxUpgrades(weaponId), IsBought(weaponId), IsEquipped(weaponId));
		}

		/// <summary>
		/// The next level of the selected upgrade is bought unless it is at its limit or installing:
		/// with coins it installs for its time, with gems at once.
		/// </summary>
		private void BuyUpgrade(GoodsType currencyType)
		{
			WeaponUpgradeStats nextLevel = NextUpgradeLevel();
			if (nextLevel == null || FindUpgradeInProgress(out _))
			{
				return;
			}

			bool forGems = currencyType == GoodsType.Crystalls;
			int price = forGems ? nextLevel.GemPrice : nextLevel.GoldPrice;
			if (!Pay(currencyType, price))
			{
				return;
			}

			gunShopManager.InstalUpgrade(selectedWeaponId, selectedUpgrade, forGems ? 0f : nextLevel.TimeToInstal);
			RepaintUpgrades();
		}

		/// <summary>
		/// Takes the price, or tells the player the currency is short and takes nothing.
		/// </summary>
		private bool Pay(GoodsType currencyType, int price)
		{
			if (goodsManager.GetGoodsValue<int>(currencyType) < price)
			{
				yesOrNoPopupView.OpenNotEnoghCurrencyPopup(currencyType == GoodsType.Crystalls);
				return false;
			}

			goodsManager.ChangeGoodsValue(currencyType, -price);
			return true;
		}

		private void RepaintUpgrades()
		{
			int[] levels = goodsManager.GetWeaponUpgradesLevels(selectedWeaponId);
			int secondsLeft = 0;
			if (FindUpgradeInProgress(out UpgradeProgressInfo inProgress))
			{
				secondsLeft = Math.Max(0, inProgress.FinishTime - UpgradeProgressInfo.TimeOf(timeManager.GetCurrentDateTime()));
			}

			upgradeView.RepaintUpgrades(weaponManager.GetWeapon(selectedWeaponId, levels), levels, weaponManager.GetUpgradeLimits(),
				selectedUpgrade, NextUpgradeLevel(), secondsLeft);
		}

		/// <summary>
		/// Null when no upgrade is selected or it is at its limit.
		/// </summary>
		private WeaponUpgradeStats NextUpgradeLevel()
		{
			if (selectedUpgrade < 0)
			{
				return null;
			}

			int level = goodsManager.GetWeaponUpgradesLevels(selectedWeaponId)[selectedUpgrade];
			WeaponUpgrade upgrade = GetWeapon(selectedWeaponId).Upgrades[selectedUpgrade];
			bool atLimit = level >= weaponManager.GetUpgradeLimits()[selectedUpgrade] || level >= upgrade.StatsByLevel.Length;
			return atLimit ? null : upgrade.StatsByLevel[level];
		}

		/// <summary>
		/// The selected upgrade stays in progress until the gun shop manager finishes it.
		/// </summary>
		private bool FindUpgradeInProgress(out UpgradeProgressInfo inProgress)
		{
			foreach (UpgradeProgressInfo info in goodsManager.GetUpgradesInProgress())
			{
				if (info.WeaponId == selectedWeaponId && info.UpgradeIndex == selectedUpgrade)
				{
					inProgress = info;
					return true;
				}
			}

			inProgress = default;
			return false;
		}

		private int SelectedWeaponId()
		{
			if (selectedWeaponId < 0)
			{
				WeaponConfig equipped = goodsManager.GetEquippedWeapons().FirstOrDefault(weapon => weapon != null);
				selectedWeaponId = (equipped ?? weaponManager.GetAllWeapons()[0]).ID;
			}

			return selectedWeaponId;
		}

		private WeaponConfig GetWeapon(int weaponId)
		{
			return weaponManager.GetWeapon(weaponId, goodsManager.GetWeaponUpgradesLevels(weaponId));
		}

		private int DiscountPrice(int price)
		{
			// As the one-time offer rounds it: the cut is rounded down.
			return price - price * gunShopManager.GetSaleValue() / 100;
		}

		private bool IsBought(int weaponId)
		{
			return goodsManager.GetBoughtWeapons().Any(weapon => weapon.ID == weaponId);
		}

		private bool IsEquipped(int weaponId)
		{
			return goodsManager.GetEquippedWeapons().Any(weapon => weapon != null && weapon.ID == weaponId);
		}
	}
}
