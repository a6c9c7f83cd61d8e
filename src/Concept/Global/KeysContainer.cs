/*
 * Groups the string keys used to save and load player state, one container class per game area.
 * KeysContainer creates a single instance of each container when the class is first used and hands
 * out those same instances through read-only static properties. A caller writes
 * KeysContainer.GoodsKeys[GoodsType.Money] or KeysContainer.EnergyKeys.EnergyCountKey. The goods
 * and crate keys are looked up by GoodsType from a dictionary, and the other areas expose public
 * readonly string fields. Callers find stored data by these exact strings, so changing a value
 * cuts it off from anything already saved under the old string.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global {
	/// <summary>
	/// Keys for save\load from playerPrefs
	/// </summary>
	public class KeysContainer {
		#region Public Properties

		/// <summary>
		/// Every call returns the same shared instance, so all callers see one set of keys per
		/// area.
		/// </summary>
		public static GoodsKeysContainer GoodsKeys {
			get { return KeysContainer.GoodsKeysContainer;}
		}

		public static OptionsKeysContainer OptionsKeys {
			get { return KeysContainer.OptionsKeysContainer;}
		}

		public static MissionsKeysContainer MissionsKeys {
			get { return KeysContainer.MissionsKeysContainer;}
		}

		public static DailyRewardKeysContainer DailyRewardKeys {
			get { return KeysContainer.DailyRewardKeysContainer;}
		}

		public static EnergyKeysContainer EnergyKeys {
			get { return KeysContainer.EnergyKeysContainer;}
		}

		public static CratesKeysContainer CratesKeys {
			get { return KeysContainer.CratesKeysContainer;}
		}

		public static SalesKeysContainer SalesKeys {
			get { return KeysContainer.SalesKeysContainer;}
		}

		public static LevelKeysContainer LevelKeys {
			get { return KeysContainer.LevelKeysContainer;}
		}

		public static InAppKeysContainer InAppKeys {
			get { return KeysContainer.InAppKeysContainer;}
		}

		#endregion

		#region Static Fields

		/// <summary>
		/// These are static readonly fields, so each container is built once and can never be
		/// replaced.
		/// </summary>
		private static readonly GoodsKeysContainer GoodsKeysContainer = new GoodsKeysContainer();
		private static readonly OptionsKeysContainer OptionsKeysContainer = new OptionsKeysContainer();
		private static readonly MissionsKeysContainer MissionsKeysContainer = new MissionsKeysContainer();
		private static readonly DailyRewardKeysContainer DailyRewardKeysContainer = new DailyRewardKeysContainer();
		private static readonly EnergyKeysContainer EnergyKeysContainer = new EnergyKeysContainer();
		private static readonly CratesKeysContainer CratesKeysContainer = new CratesKeysContainer();
		private static readonly SalesKeysContainer SalesKeysContainer = new SalesKeysContainer();
		private static readonly LevelKeysContainer LevelKeysContainer = new LevelKeysContainer();
		private static readonly InAppKeysContainer InAppKeysContainer = new InAppKeysContainer();

		#endregion
	}

	public class GoodsKeysContainer {
		#region Indexers

		/// <summary>
		/// This goes straight to the dictionary indexer, so a GoodsType with no entry below throws
		/// KeyNotFoundException instead of returning null. For example, GoodsType.Money returns
		/// "MoneyPlayerGoods".
		/// </summary>
		public string this[GoodsType type] => this.keys[type];

		#endregion
		#region Fields

		/// <summary>
		/// Sixteen GoodsType entries. A new goods type needs a line here before anything can look
		/// up its key.
		/// </summary>
		private readonly Dictionary<GoodsType, string> keys =
			new Dictionary<GoodsType, string> {
				{GoodsType.Money, "MoneyPlayerGoods"},
				{GoodsType.Crystalls, "CrystallsPlayerGoods"},
				{GoodsType.HealthPacks, "HealthPacksPlayerGoods"},
				{GoodsType.BronzeCrate, "BronzeCratesPlayerGoods"},
				{GoodsType.SilverCrate, "SilverCratesPlayerGoods"},
				{GoodsType.GoldCrate, "GoldCratesPlayerGoods"},
				{GoodsType.Grenades, "GrenadesPlayerGoods"},
				{GoodsType.EquipedWeapons, "EquipedWeaponsPlayerGoods"},
				{GoodsType.BoughtWeapons, "BoughtWeaponPlayerGoods"},
				{GoodsType.BoughtUpgrades, "BoughtUpgradesPlayerGoods"},
				{GoodsType.AmmoBag, "AmmoBagPlayerGoods"},
				{GoodsType.EquipedConsumables, "EquipedConsumablesPlayerGoods"},
				{GoodsType.SmallBattery, "SmallBatteryPlayerGoods"},
				{GoodsType.BigBattery, "BigBatteryPlayerGoods"},
				{GoodsType.Adrenalin, "AdrenalinPlayerGoods"},
				{GoodsType.QuadDamage, "QuadDamagePlayerGoods"},
			};

		#endregion
	}

	/// <summary>
	/// These are plain fields rather than statics, so callers reach them through
	/// KeysContainer.OptionsKeys.
	/// </summary>
	public class OptionsKeysContainer {
		#region Fields

		public readonly string SoundVolumeKey = "SoundVolume";
		public readonly string MusicVolumeKey = "MusicVolume";
		public readonly string SensitivityKey = "Sensitivity";
		public readonly string CurrentLanguage = "LocalizationCurrentLanguage";
		public readonly string PlayerName = "PlayerName";
		public readonly string LanguageCustomChanged = "CustomLanguageChanged";

		   //控制自动按键按钮
		   public readonly string IsAutoAttackKey = "IsAutoAttack";
		/// <summary>
		/// This key is separate from IsAutoAttackKey above, so the two are stored under different
		/// names.
		/// </summary>
		public readonly string IsAutoAttackChanged = "IsAutoAttackCustomChanged";

		#endregion
	}

	/// <summary>
	/// Holds the key names for mission progress. Dates and indices are stored under their own
	/// separate keys.
	/// </summary>
	public class MissionsKeysContainer {
		#region Fields

		public readonly string PassedRoundsKey = "PassedRounds";
		public readonly string NewChallengeAvailableDateKey = "NewChallengeAvailableDate";
		public readonly string SupportRoundsPassedKey = "SupportRoundsPassed";
		public readonly string SupportRoundsCurrentIndexKey = "SupportRoundsCurrentIndex";

		#endregion
	}

	/// <summary>
	/// Holds the three keys that track the daily reward: the last reward time and the week and day
	/// indices.
	/// </summary>
	public class DailyRewardKeysContainer {
		#region Fields

		public readonly string LastRewardDateTimeKey = "LastRewardDatetime";
		public readonly string CurrentWeekIndexKey = "CurrentWeekIndex";
		public readonly string CurrentDayIndexKey = "CurrentDayIndex";

		#endregion
	}

	/// <summary>
	/// Holds the stored energy count, the increase flag and the time of the last automatic refill.
	/// </summary>
	public class EnergyKeysContainer {
		#region Fields

		public readonly string EnergyCountKey = "EnergyCount";
		public readonly string EnergyIncreasedKey = "EnergyIncreased";
		public readonly string LastAutoRefillEnergyTime = "LastAutoRefillEnergyTime";

		#endregion
	}

	/// <summary>
	/// Holds the last sales update, the weapon currently on sale and the sale value.
	/// </summary>
	public class SalesKeysContainer {
		#region Fields

		public readonly string LastSalesUpdateDateKey = "LastSalesUpdate";
		public readonly string CurrentWeaponOnSale = "WeaponOnSale";
		public readonly string CurrentSaleValue = "SaleValue";

		#endregion
	}

	public class CratesKeysContainer {
		#region Indexers

		/// <summary>
		/// This covers only the three crate types. Any other GoodsType, including the non-crate
		/// goods, throws KeyNotFoundException. For example, GoodsType.SilverCrate returns
		/// "SilverCrateOpenCount".
		/// </summary>
		public string this[GoodsType type] => this.openCountKeys[type];

		#endregion
		#region Fields

		/// <summary>
		/// These keys store how many times each crate type has been opened. They are kept apart
		/// from the crate quantities held in GoodsKeysContainer.
		/// </summary>
		private readonly Dictionary<GoodsType, string> openCountKeys =
			new Dictionary<GoodsType, string> {
				{GoodsType.BronzeCrate, "BronzeCrateOpenCount"},
				{GoodsType.SilverCrate, "SilverCrateOpenCount"},
				{GoodsType.GoldCrate, "GoldCrataOpenCount"},
			};

		#endregion
	}

	/// <summary>
	/// Holds the keys for the experience total and the level reached.
	/// </summary>
	public class LevelKeysContainer {
		#region Fields

		public readonly string TotalExperience = "TotalExp";
		public readonly string AchievedLevel = "AchievedLevel";

		#endregion
	}

	/// <summary>
	/// Holds the keys for recorded in-app purchases and the expiry time of timed purchases.
	/// </summary>
	public class InAppKeysContainer {
		#region Fields

		public readonly string PurchasedIAPs = "PurchasedIAPs";
		public readonly string TimedIAPsExpireTime = "TimedIAPsExpireTime";

		#endregion
	}
}
