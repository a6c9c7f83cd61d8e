using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.GunShop
{
	/// <summary>
	/// Keeps the weapon on sale with its discount and the weapon upgrades being installed.
	/// </summary>
	public interface IGunShopManager : IBean
	{
		int GetWeaponOnSale();

		/// <summary>
		/// The discount in percent, e.g. 20 for 20 % off.
		/// </summary>
		int GetSaleValue();

		/// <summary>
		/// Starts installing the upgrade; it completes after the given number of seconds, at once for 0.
		/// </summary>
		void InstalUpgrade(int weaponId, int upgradeIndex, float installSeconds);
	}
}
