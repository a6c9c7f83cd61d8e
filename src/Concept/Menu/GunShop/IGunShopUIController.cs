using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.GunShop
{
	/// <summary>
	/// Logic of the gun shop, the featured weapon and the upgrade screens: choosing, buying, equipping
	/// and upgrading weapons.
	/// </summary>
	public interface IGunShopUIController : IUIController, IBean
	{
		void InitFeaturedWeaponPanel();
		void BuyGunWithDiscaunt();
		void TapToDetailsButtonClicked();

		/// <summary>
		/// Buys the weapon for the given price in the given currency (Money or Crystalls).
		/// </summary>
		void BuyGun(GoodsType currencyType, int price, int weaponId);

		void InitGunShopPanel(int weaponId);
		void GunTypeButtonClicked(WeaponType weaponType);
		void GunButtonClicked(int weaponId);
		void UseButtonClicked();
		void BuyForGemButtonClicked();
		void BuyForGoldButtonClicked();

		void InitUpgradePanelByID(int weaponId);
		void SelectUpgrade(int upgradeIndex);
		void BuyUpgradeWithCoins();
		void BuyUpgradeWithGems();
		void SkipUpgradeTimer();
		void SelectWeaponForUpgrade(int weaponId);
		void OpenEquipPanel();
	}
}
