/*
 * Loads InitScene and checks the weapon and item data read from its databases: weapon 0's stats at
 * given upgrade levels and at full upgrades, the upgrade and stat limits, item configs by goods
 * type, and the list of consumables.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// G7: weapons with upgrade levels and limits, items and consumables, from the databases of the first scene.
    /// </summary>
    public class WeaponItemJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G7_weapons_take_upgrade_levels_and_items_come_from_the_database()
        {
            yield return LoadComposed("InitScene");
            var weapons = Global<IWeaponManager>();
            // Upgrade levels are given per stat. Power is 10 with no levels (the empty array
            // below), 12 at level 2 and 15 at the full 5, so it rises by one per level.
            var pistol = weapons.GetWeapon(0, new[] {2, 0, 0, 0, 5});
            Assert.That(pistol[WeaponStatType.Power], Is.EqualTo(12f));
            Assert.That(pistol[WeaponStatType.Damage], Is.EqualTo(25f));
            Assert.That(pistol.CartrigeAmmo, Is.EqualTo(18));
            Assert.That(weapons.GetWeapon(0, new int[0])[WeaponStatType.Power], Is.EqualTo(10f));
            var max = weapons.GetWeaponWithMaxUpgrades(0);
            Assert.That(max[WeaponStatType.Power], Is.EqualTo(15f));
            Assert.That(max[WeaponStatType.ReloadSpeed], Is.EqualTo(2.25f).Within(1e-4));
            Assert.That(weapons.GetAllWeapons().Select(w => w.NameKey), Does.Contain("Weapon_Pistol"));
            Assert.That(weapons.GetUpgradeLimits(), Is.EqualTo(new[] {5, 5, 5, 5, 5, 5}));
            // The stat limits are read through the concrete WeaponManager bean rather than the
            // interface.
            Assert.That(Global<WeaponManager>().GetStatLimits().First(s => s.StatType == WeaponStatType.Power).Value, Is.EqualTo(40f));

            var items = Global<IItemManager>();
            Assert.That(items.GetItemConfig(GoodsType.HealthPacks).Name, Is.EqualTo("Item_HealthPack"));
            // A goods type without an item config gives null rather than throwing.
            Assert.That(items.GetItemConfig(GoodsType.BoughtWeapons), Is.Null);
            // The list is passed by ref already holding a None entry. The expected result keeps
            // that entry first, so the configs are appended to what is already there.
            var consumables = new List<ItemConfig> {new ItemConfig(GoodsType.None)};
            items.GetConsumableConfigs(ref consumables);
            Assert.That(consumables.Select(c => c.ItemType), Is.EqualTo(new[]
                {GoodsType.None, GoodsType.HealthPacks, GoodsType.Grenades, GoodsType.AmmoBag, GoodsType.QuadDamage, GoodsType.Adrenalin, GoodsType.SmallBattery, GoodsType.BigBattery,
                GoodsType.BronzeCrate, GoodsType.SilverCrate, GoodsType.GoldCrate}));
        }
    }
}
