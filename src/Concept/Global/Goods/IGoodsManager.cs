using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods
{
    /// <summary>
    /// The player's goods: currencies, consumables, crates, bought and equipped weapons and
    /// consumables, weapon upgrades; each change is saved and raises the goods event of its type.
    /// </summary>
    public interface IGoodsManager : IBean
    {
        int Money { get; set; }
        int Crystalls { get; set; }
        int HealthPacks { get; set; }
        int Grenades { get; set; }
        int AmmoBags { get; set; }
        int QuadDamage { get; set; }
        int Adrenalin { get; set; }

        T GetGoodsValue<T>(GoodsType type);
        void SetGoodsValue<T>(GoodsType type, T value);

        /// <summary>
        /// Adds the signed amount, kept between the minimum and the maximum of the type.
        /// </summary>
        void ChangeGoodsValue<T>(GoodsType type, T value);

        T GetMaximumValue<T>(GoodsType type);
        T GetMinimumValue<T>(GoodsType type);

        void AddListener(GoodsEventBase baseEvent, Action<GoodsEventBase> action,
            EventContextType eventContextType = EventContextType.Scene);

        /// <summary>
        /// Listens to the changes of one goods type whose value is of type T.
        /// </summary>
        void AddListener<T>(GoodsType type, Action<GoodsEventBase> action);

        void RemoveListener<T>(GoodsType type, Action<GoodsEventBase> action);

        /// <summary>
        /// Gives goods of any type: the count for countable goods, the weapon id for weapons.
        /// </summary>
        void GiveUniversalReward(GoodsType type, int countOrId);

        List<WeaponConfig> GetBoughtWeapons();

        /// <summary>
        /// Null for an index outside the bought weapons.
        /// </summary>
        WeaponConfig GetBoughtWeaponConfig(int index);

        void AddBoughtWeapon(int weaponId);

        /// <summary>
        /// The level of each of the six upgrades of the weapon.
        /// </summary>
        int[] GetWeaponUpgradesLevels(int weaponId);

        void AddUpgradeToProgressList(UpgradeProgressInfo upgradeInfo);
        void RemoveUpgradeFromProgressList(UpgradeProgressInfo upgradeInfo);
        List<UpgradeProgressInfo> GetUpgradesInProgress();

        /// <summary>
        /// One entry per weapon slot; null for an empty slot.
        /// </summary>
        WeaponConfig[] GetEquippedWeapons();

        void ChangeEquipedWeapons(int weaponId, int slotIndex);

        /// <summary>
        /// One entry per consumable slot; null for an empty slot.
        /// </summary>
        ItemConfig[] GetEquipedConsumables();

        void ChangeEquipedConsumable(GoodsType itemType, int slotIndex);
    }
}
