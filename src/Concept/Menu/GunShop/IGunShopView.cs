using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.GunShop
{
	/// <summary>
	/// The gun shop screen: weapon categories, the weapons of a category, the equipped guns and the
	/// selected gun.
	/// </summary>
	public interface IGunShopView : IView, IBean
	{
		void OpenOnCategory(WeaponType weaponType);
		void OpenOnWeapon(int weaponId);
		void RepaintChoiceGunTypePanel(WeaponType selectedType, Dictionary<WeaponType, string> typeNames);
		void RepaintChoiceGunPanelView(List<WeaponConfig> weapons);
		void SetEquippedGuns(WeaponConfig[] equippedWeapons);
		void SetSelectedGun(WeaponConfig selectedWeapon, WeaponConfig fullyUpgradedWeapon, bool isBought, bool isEquipped);
	}
}
