/*
 * Keeps one daily sale and finishes timed weapon upgrades. The sale getters first call UpdateSale,
 * which draws a priced weapon and a discount once per calendar date and saves both in preferences
 * with that date. InstalUpgrade stores an upgrade with its finish time in the goods, or raises its
 * level at once. From Start on, FinishDueUpgrades runs at once and then every second, raising the
 * level of each upgrade whose finish time has passed, so ones that came due while the game was
 * closed finish at startup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.GunShop
{
	/// <summary>
	/// The featured weapon on sale, drawn again each day, and the weapon upgrades being installed:
	/// an upgrade in progress is kept in the goods with its finish time, so it finishes after a
	/// restart too.
	/// </summary>
	[Singleton]
	public class GunShopManager : MonoBehaviour, IGunShopManager
	{
		private const float UpgradesCheckPeriod = 1f;

		/// <summary>
		/// Discount percentages, each drawn with equal chance; e.g. 20 is 20 % off.
		/// </summary>
		[SerializeField]
		private int[] possibleSales = { 10, 20, 30 };

		[Inject]
		private IGoodsManager goodsManager;
		[Inject]
		private IWeaponManager weaponManager;
		[Inject]
		private IPreferenceManager preferenceManager;
		[Inject]
		private ITimeManager timeManager;

		private SlowUpdateProc upgradesUpdate;

		public int GetWeaponOnSale()
		{
			// Redraws first if the date changed, so the saved value is always today's.
			UpdateSale();
			return preferenceManager.LoadValue(KeysContainer.SalesKeys.CurrentWeaponOnSale, -1);
		}

		public int GetSaleValue()
		{
			UpdateSale();
			return preferenceManager.LoadValue(KeysContainer.SalesKeys.CurrentSaleValue, 0);
		}

		/// <summary>
		/// An upgrade already in progress is replaced, so a skip finishes it at once.
		/// </summary>
		public void InstalUpgrade(int weaponId, int upgradeIndex, float installSeconds)
		{
			// ToList copies the matches first, so removing them does not change the sequence being
			// looped over.
			foreach (UpgradeProgressInfo info in goodsManager.GetUpgradesInProgress()
				         .Where(info => info.WeaponId == weaponId && info.UpgradeIndex == upgradeIndex).ToList())
			{
				goodsManager.RemoveUpgradeFromProgressList(info);
			}

			if (installSeconds <= 0)
			{
				FinishUpgrade(weaponId, upgradeIndex);
				return;
			}

			// The seconds are truncated, e.g. 2.9 gives a finish time 2 after now.
			goodsManager.AddUpgradeToProgressList(new UpgradeProgressInfo(weaponId, upgradeIndex, Now() + (int) installSeconds));
		}

		private void Start()
		{
			upgradesUpdate = new SlowUpdateProc(FinishDueUpgrades, UpgradesCheckPeriod);
			// Finishes upgrades that came due while the game was not running.
			FinishDueUpgrades();
		}

		private void Update()
		{
			upgradesUpdate.ProceedOnFixedUpdate();
		}

		private void FinishDueUpgrades()
		{
			int now = Now();
			foreach (UpgradeProgressInfo info in goodsManager.GetUpgradesInProgress().Where(info => info.FinishTime <= now).ToList())
			{
				goodsManager.RemoveUpgradeFromProgressList(info);
				FinishUpgrade(info.WeaponId, info.UpgradeIndex);
			}
		}

		private void FinishUpgrade(int weaponId, int upgradeIndex)
		{
			int[] levels = goodsManager.GetWeaponUpgradesLevels(weaponId);
			// E.g. levels {1, 0, 2} with index 2 become {1, 0, 3}.
			levels[upgradeIndex]++;
			var upgrades = goodsManager.GetGoodsValue<Dictionary<int, int[]>>(GoodsType.BoughtUpgrades);
			upgrades[weaponId] = levels;
			// The whole dictionary is written back so the new level is stored.
			goodsManager.SetGoodsValue(GoodsType.BoughtUpgrades, upgrades);
		}

		/// <summary>
		/// Draws a weapon with a price and a discount once a day.
		/// </summary>
		private void UpdateSale()
		{
			DateTime today = timeManager.GetCurrentDateTime().Date;
			// With no saved date, MinValue never equals today, so the first call draws.
			if (preferenceManager.LoadValue(KeysContainer.SalesKeys.LastSalesUpdateDateKey, DateTime.MinValue) == today)
			{
				return;
			}

			// Only weapons with a gem or gold price can be drawn.
			WeaponConfig[] weapons = weaponManager.GetAllWeapons().Where(weapon => weapon.GemPrice > 0 || weapon.GoldPrice > 0).ToArray();
			int weaponOnSale = weapons[UnityEngine.Random.Range(0, weapons.Length)].ID;
			preferenceManager.SaveValue(KeysContainer.SalesKeys.CurrentWeaponOnSale, weaponOnSale);
			preferenceManager.SaveValue(KeysContainer.SalesKeys.CurrentSaleValue, possibleSales[UnityEngine.Random.Range(0, possibleSales.Length)]);
			preferenceManager.SaveValue(KeysContainer.SalesKeys.LastSalesUpdateDateKey, today);
		}

		private int Now()
		{
			return UpgradeProgressInfo.TimeOf(timeManager.GetCurrentDateTime());
		}
	}
}
