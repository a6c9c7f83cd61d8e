/*
 * Checks the goods manager of the first scene. Changes made through its setters, ChangeGoodsValue
 * and GiveUniversalReward are heard by listeners of the changed type. They are saved and read back
 * after everything is destroyed and the scene is loaded again. Counts are clamped to each type's
 * limits both when set and when loaded. A consumable gained during play takes the first empty
 * equipped slot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Preference;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// G6: the player's goods, saved at each change, heard through their events and kept after a reload.
    /// </summary>
    public class GoodsJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G6_goods_changes_are_heard_saved_and_kept_after_a_reload()
        {
            yield return LoadComposed("InitScene");
            var goods = Global<IGoodsManager>();
            var heard = new List<object>();
            // Only a Money listener is added, so the other changes add nothing to heard. It gets
            // 100, then 100 + 250 = 350.
            goods.AddListener<int>(GoodsType.Money, e => heard.Add(e.GetValue()));
            goods.Money = 100;
            goods.ChangeGoodsValue(GoodsType.Money, 250);
            // Gives the difference from the current count, so crystals end at 7 whatever they
            // started at.
            goods.GiveUniversalReward(GoodsType.Crystalls, 7 - goods.Crystalls);
            goods.HealthPacks = 2;
            goods.ChangeEquipedConsumable(GoodsType.HealthPacks, 1);
            goods.GiveUniversalReward(GoodsType.BoughtWeapons, 2);
            goods.ChangeEquipedWeapons(2, 1);
            goods.AddUpgradeToProgressList(new UpgradeProgressInfo(2, 1, 60));
            Assert.That(heard, Is.EqualTo(new object[] {100, 350}));
            Assert.That(goods.GetBoughtWeaponConfig(3), Is.Null);
            DestroyEverything();

            yield return LoadComposed("InitScene");
            goods = Global<IGoodsManager>();
            Assert.That(new[] {goods.Money, goods.Crystalls, goods.HealthPacks}, Is.EqualTo(new[] {350, 7, 2}));
            Assert.That(goods.GetEquipedConsumables()[1].ItemType, Is.EqualTo(GoodsType.HealthPacks));
            // Weapons 0 and 1 are owned besides the rewarded weapon 2. ChangeEquipedWeapons(2, 1)
            // put weapon 2 in the second equipped slot, next to weapon 0.
            Assert.That(goods.GetBoughtWeapons().Select(w => w.ID), Is.EqualTo(new[] {0, 1, 2}));
            Assert.That(goods.GetEquippedWeapons().Select(w => w.ID), Is.EqualTo(new[] {0, 2}));
            Assert.That(goods.GetWeaponUpgradesLevels(2), Is.EqualTo(new int[6]));
            // A newly made UpgradeProgressInfo has to match the loaded one, so the two compare as
            // equal by value.
            Assert.That(goods.GetUpgradesInProgress(), Is.EqualTo(new[] {new UpgradeProgressInfo(2, 1, 60)}));
            goods.RemoveUpgradeFromProgressList(new UpgradeProgressInfo(2, 1, 60));
        }

        [UnityTest]
        public IEnumerator G6_counts_stay_within_their_limits_when_set_changed_and_loaded()
        {
            yield return LoadComposed("InitScene");
            // Writes 150 straight to the saved key without going through the manager, so the
            // reload shows that the loaded value is clamped to 99.
            Global<IPreferenceManager>().SaveValue(KeysContainer.GoodsKeys[GoodsType.GoldCrate], 150);
            DestroyEverything();

            yield return LoadComposed("InitScene");
            var goods = Global<IGoodsManager>();
            Assert.That(goods.GetGoodsValue<int>(GoodsType.GoldCrate), Is.EqualTo(99));
            goods.Money = 5;
            // 5 - 9 would be -4, so the count stops at the minimum, 0.
            goods.ChangeGoodsValue(GoodsType.Money, -9);
            Assert.That(goods.Money, Is.EqualTo(goods.GetMinimumValue<int>(GoodsType.Money)).And.EqualTo(0));
            goods.Money = int.MaxValue;
            Assert.That(goods.Money, Is.EqualTo(goods.GetMaximumValue<int>(GoodsType.Money)).And.EqualTo(999999999));
        }

        [UnityTest]
        public IEnumerator G6_a_gained_in_game_consumable_goes_into_the_first_empty_slot_once()
        {
            yield return LoadComposed("InitScene");
            var goods = Global<IGoodsManager>();
            // Both equipped slots are emptied and the consumable counts are set to zero first.
            goods.ChangeEquipedConsumable(GoodsType.None, 0);
            goods.ChangeEquipedConsumable(GoodsType.None, 1);
            goods.Grenades = 0;
            goods.AmmoBags = 0;
            goods.HealthPacks = 0;

            // The expected slots show that the battery takes no slot and the second grenade adds
            // no second grenade slot. The ammo bag reward fills the second slot, and the health
            // pack then finds no empty slot.
            goods.GiveUniversalReward(GoodsType.SmallBattery, 1);
            goods.Grenades += 1;
            goods.Grenades += 1;
            goods.GiveUniversalReward(GoodsType.AmmoBag, 2);
            goods.HealthPacks += 1;
            Assert.That(goods.GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables),
                Is.EqualTo(new[] {GoodsType.Grenades, GoodsType.AmmoBag}));
        }
    }
}
