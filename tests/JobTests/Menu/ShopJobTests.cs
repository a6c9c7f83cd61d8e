/*
 * Drives the menu scene's loadout, gun shop, upgrade, item shop, equip and featured-weapon views
 * through their click handlers, then checks the stored goods and the texts the views show. Each
 * test first awaits LoadStartingMenu. It loads the menu and then overwrites the goods manager's
 * state: weapons 0 and 1 bought and equipped, no consumables, no upgrades, 5000 money and no ammo
 * bags. It also fills the goods field, which every test reads afterwards, so it must run before
 * any test touches goods. Tests that depend on timers replace the clock with MockTime and a local
 * DateTime that they move forward by hand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Items;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Menu.Reward;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Concept.Round.UIPanel;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Menu
{
    /// <summary>
    /// M6 to M9: the loadout, the gun shop with the upgrades, the item shop and the equip pop-up, each
    /// starting from a player who holds the first two weapons, equipped, and no consumable equipped.
    /// </summary>
    public class ShopJobTests : JobTest
    {
        /// <summary>
        /// Set by LoadStartingMenu from the global context; null until that has run.
        /// </summary>
        private IGoodsManager goods;

        [UnityTest]
        public IEnumerator M6_the_loadout_shows_the_equipped_items_and_the_selected_weapon_and_an_empty_slot_opens_its_shop()
        {
            yield return LoadStartingMenu();
            // Cast to the concrete view to reach its slot widgets and click handlers.
            var loadout = (LoadoutView) Scene<ILoadoutView>();
            loadout.Open();
            // The slots follow the equipped IDs written in LoadStartingMenu: 0 shows as Pistol and
            // 1 as Revolver. The first item slot is empty because both consumables are None.
            Assert.That(loadout.WeaponSlot1.ItemName.text, Is.EqualTo("Pistol"));
            Assert.That(loadout.WeaponSlot2.ItemName.text, Is.EqualTo("Revolver"));
            Assert.That(loadout.ItemSlot1.EmptyPanel.gameObject.activeSelf, Is.True);
            // Until a slot is clicked, the selected weapon is the first equipped one.
            Assert.That(loadout.CurrentItemName.text, Is.EqualTo("Pistol"));
            yield return null;
            // FindObjectOfType skips inactive objects, so this passes once any active BoxCollider
            // exists a frame after the loadout opens.
            Assert.That(UnityEngine.Object.FindObjectOfType<BoxCollider>().gameObject.activeInHierarchy, Is.True);

            // Slot indices run weapon slot 1, weapon slot 2, item slot 1. Index 1 selects the
            // second weapon and index 2 the empty item slot.
            loadout.SlotClick(1);
            Assert.That(loadout.CurrentItemName.text, Is.EqualTo("Revolver"));
            loadout.SlotClick(2);
            // An empty item slot makes the item shop the panel manager's current content view.
            Assert.That(Global<IPanelManager>().GetCurrentOpenedContentView(), Is.SameAs(Scene<IItemShopView>()));

            // With no weapon equipped, the gun shop an empty slot opened is left by the back key for the loadout, which stays.
            goods.SetGoodsValue(GoodsType.EquipedWeapons, new[] {-1, -1});
            // Reopened so the slots reflect the emptied weapons; slot 0 is now empty and opens the
            // gun shop.
            loadout.Open();
            loadout.SlotClick(0);
            Scene<IBackButtonManager>().BackButtonClicked();
            // Read before the weapons are restored, and the restore comes before the assertion, so
            // a failed check does not leave the goods with no weapon equipped.
            var shown = Global<IPanelManager>().GetCurrentOpenedContentView();
            goods.SetGoodsValue(GoodsType.EquipedWeapons, new[] {0, 1});
            Assert.That(shown, Is.SameAs(loadout));
        }

        [UnityTest]
        public IEnumerator M7_a_weapon_bought_and_equipped_and_an_upgrade_bought_for_coins_done_after_its_time()
        {
            // The lambda captures this local, so each later assignment to now moves the mocked
            // clock.
            var now = new DateTime(2026, 5, 1, 12, 0, 0);
            MockTime(() => now);
            yield return LoadStartingMenu();
            var shop = (GunShopView) Scene<IGunShopView>();
            // Weapon 2 is not in the bought list at the start, so the shop offers it for gold.
            shop.OpenOnWeapon(2);
            shop.BuyForGoldClick();
            ((YesOrNoPopupView) Scene<IYesOrNoPopupView>()).YesClick();
            Assert.That(goods.GetBoughtWeapons().Select(weapon => weapon.ID), Does.Contain(2));
            // 5000 down to 3000 means weapon 2 cost 2000 gold once the yes/no pop-up was
            // confirmed.
            Assert.That(goods.Money, Is.EqualTo(3000));
            // A weapon that is bought but not equipped shows Equip on the use button; after
            // equipping, it shows Upgrade.
            Assert.That(shop.UseButtonText.text, Is.EqualTo("Equip"));
            // Use opens the equip pop-up, and Item2Click puts weapon 2 in the second slot,
            // replacing ID 1.
            shop.UseButtonClick();
            ((EquipView) Scene<IEquipView>()).Item2Click();
            Assert.That(goods.GetEquippedWeapons()[1].ID, Is.EqualTo(2));
            Assert.That(shop.UseButtonText.text, Is.EqualTo("Upgrade"));

            // On an equipped weapon, Use opens the upgrade view on that weapon, shown as Magnum.
            shop.UseButtonClick();
            var upgrade = (UpgradeView) Scene<IUpgradeView>();
            Assert.That(upgrade.WeaponNameText.text, Is.EqualTo("Magnum"));
            // Switches the upgrade view to weapon 1, which is still bought, before its first
            // upgrade is bought.
            Scene<IGunShopUIController>().SelectWeaponForUpgrade(1);
            upgrade.UpgradeClick(0);
            upgrade.BuyWithCoinsClick();
            // Buying upgrade 0 for coins costs 100, taking 3000 to 2900. It starts a one-minute
            // timer instead of raising the level at once.
            Assert.That(goods.Money, Is.EqualTo(2900));
            Assert.That(upgrade.TimerText.text, Is.EqualTo("00:01:00"));
            // Moving the mocked clock 61 s past the purchase makes the upgrade due. The real 1.1 s
            // wait gives the running scene time to see that and finish it.
            now = now.AddSeconds(61);
            yield return new WaitForSeconds(1.1f);
            // Level 0 becomes 1, nothing stays in progress, and the first slider shows the new
            // level.
            Assert.That(goods.GetWeaponUpgradesLevels(1)[0], Is.EqualTo(1));
            Assert.That(goods.GetUpgradesInProgress(), Is.Empty);
            Assert.That(upgrade.UpgradeLevelSliders[0].value, Is.EqualTo(1));
        }

        [UnityTest]
        public IEnumerator M8_items_bought_an_item_for_the_round_equipped_a_battery_used_and_a_crate_opened()
        {
            yield return LoadStartingMenu();
            var shop = (ItemShopView) Scene<IItemShopView>();
            // The controller holds the selected item, and the view's buy and interaction buttons
            // act on that selection.
            var controller = Scene<IItemShopUIController>();
            shop.Open();
            controller.SelectItem(GoodsType.AmmoBag);
            shop.BuyForGoldClick();
            // An ammo bag costs 100: money goes from 5000 to 4900 and the count from 0 to 1.
            Assert.That(new[] {goods.AmmoBags, goods.Money}, Is.EqualTo(new[] {1, 4900}));
            // For an ammo bag, the interaction button opens the equip pop-up; Item1Click stores
            // the bag in consumable slot 0.
            shop.InteractionClick();
            ((EquipView) Scene<IEquipView>()).Item1Click();
            Assert.That(goods.GetEquipedConsumables()[0].ItemType, Is.EqualTo(GoodsType.AmmoBag));

            var energy = Scene<IEnergyManager>();
            energy.ChangeEnergy(-3);
            // The count after taking 3, so the battery's single point is measured from here.
            var spent = energy.GetEnergyCount();
            controller.SelectItem(GoodsType.SmallBattery);
            shop.BuyForGoldClick();
            // For a battery, the interaction button uses it at once: energy rises by 1 and the
            // owned count shown drops back to 0.
            shop.InteractionClick();
            Assert.That(energy.GetEnergyCount(), Is.EqualTo(spent + 1));
            Assert.That(shop.CountText.text, Is.EqualTo("0"));

            controller.SelectItem(GoodsType.BronzeCrate);
            shop.BuyForGoldClick();
            // Opening the crate uses it up, leaving 0, and shows the reward view.
            shop.InteractionClick();
            Assert.That(goods.GetGoodsValue<int>(GoodsType.BronzeCrate), Is.EqualTo(0));
            Assert.That(Scene<IRewardView>().GetGameObject().activeSelf, Is.True);
        }

        [UnityTest]
        public IEnumerator M9_the_equip_pop_up_shows_both_slots_and_puts_the_offer_into_the_one_chosen()
        {
            yield return LoadStartingMenu();
            var equip = (EquipView) Scene<IEquipView>();
            // Offering a consumable while nothing is equipped shows slot 1 as empty, along with
            // the item caption.
            equip.OpenItemEquipOffer(GoodsType.Grenades);
            Assert.That(new[] {equip.Item1EmptyImage.gameObject.activeSelf, equip.EquipItemText.gameObject.activeSelf}, Is.All.True);
            // Choosing slot 2 stores the grenades at index 1 and closes the pop-up.
            equip.Item2Click();
            Assert.That(goods.GetEquipedConsumables()[1].ItemType, Is.EqualTo(GoodsType.Grenades));
            Assert.That(equip.gameObject.activeSelf, Is.False);

            equip.OpenWeaponEquipOffer(1);
            // Weapon 0 fills slot 1, so its image shows next to the weapon caption; Item1Click
            // then stores weapon 1 at index 0.
            Assert.That(new[] {equip.Item1Image.gameObject.activeSelf, equip.EquipWeaponText.gameObject.activeSelf}, Is.All.True);
            equip.Item1Click();
            Assert.That(goods.GetEquippedWeapons()[0].ID, Is.EqualTo(1));
        }

        [UnityTest]
        public IEnumerator Featured_weapon_sells_at_the_discount_drawn_for_the_day_and_shows_sold_once_bought()
        {
            var now = new DateTime(2026, 5, 1, 9, 0, 0);
            MockTime(() => now);
            yield return LoadStartingMenu();
            // Only weapon 0 stays bought, and 100 gems are given to pay with.
            goods.SetGoodsValue(GoodsType.BoughtWeapons, new List<int> {0});
            goods.Crystalls = 100;
            var featured = (FeaturedWeaponView) Scene<IFeaturedWeaponView>();
            featured.Open();
            var manager = Scene<IGunShopManager>();
            // The weapon on sale and its discount are read from the gun shop manager instead of
            // being written into the test.
            var weapon = Global<IWeaponManager>().GetWeapon(manager.GetWeaponOnSale(), new int[0]);
            // Whole gems: the cast applies to GemPrice before the multiply, and integer division
            // truncates. For example, 50 gems at 15% gives 50 - 750 / 100 = 50 - 7 = 43.
            var price = (int) weapon.GemPrice - (int) weapon.GemPrice * manager.GetSaleValue() / 100;
            Assert.That(Text(featured, "newPriceText"), Is.EqualTo(price.ToString()));
            // 9:00 plus 14 hours is 23:00, still the same mocked day, so the purchase still gets
            // the day's discount.
            now = now.AddHours(14);
            featured.BuyGunWithDiscount();
            ((YesOrNoPopupView) Scene<IYesOrNoPopupView>()).YesClick();
            Assert.That(goods.Crystalls, Is.EqualTo(100 - price));
            Assert.That(goods.GetBoughtWeapons().Select(bought => bought.ID), Does.Contain(weapon.ID));
            // After the purchase, the discount text is cleared.
            Assert.That(Text(featured, "discountText"), Is.Empty);
        }

        [UnityTest]
        public IEnumerator Upgrades_for_gems_or_skipped_are_done_at_once_none_past_the_limit_or_the_money_and_one_due_is_done_after_a_restart()
        {
            var now = new DateTime(2026, 5, 1, 9, 0, 0);
            MockTime(() => now);
            yield return LoadStartingMenu();
            // 10 gems on top of the starting 5000 money. BoughtUpgrades is empty, so weapon 1's
            // levels all start at 0.
            goods.Crystalls = 10;
            var controller = Scene<IGunShopUIController>();
            Scene<IUpgradeView>().OpenOnWeapon(1);
            controller.SelectUpgrade(1);
            // Upgrade 1 bought for gems completes at once. Upgrade 2 bought for coins starts a
            // timer, and SkipUpgradeTimer ends it immediately.
            controller.BuyUpgradeWithGems();
            controller.SelectUpgrade(2);
            controller.BuyUpgradeWithCoins();
            controller.SkipUpgradeTimer();
            Assert.That(goods.GetWeaponUpgradesLevels(1), Is.EqualTo(new[] {0, 1, 1, 0, 0, 0}));
            // Together the gem purchase and the skip took one gem, and the coin purchase took 100
            // money.
            Assert.That(new[] {goods.Crystalls, goods.Money}, Is.EqualTo(new[] {9, 4900}));

            // Replacing the stored levels sets upgrade 0 to 5 and clears upgrades 1 and 2; the
            // final check starts from this array.
            goods.SetGoodsValue(GoodsType.BoughtUpgrades, new Dictionary<int, int[]> {{1, new[] {5, 0, 0, 0, 0, 0}}});
            controller.SelectUpgrade(0);
            // Upgrade 0 is already at 5 and is still 5 at the end, so this purchase raises
            // nothing.
            controller.BuyUpgradeWithCoins();
            goods.Money = 50;
            controller.SelectUpgrade(3);
            controller.BuyUpgradeWithCoins();
            // With 50 money the upgrade 3 purchase is refused: money stays at 50 and the yes/no
            // pop-up opens instead.
            Assert.That(goods.Money, Is.EqualTo(50));
            Assert.That(Scene<IYesOrNoPopupView>().GetGameObject().activeSelf, Is.True);
            goods.Money = 100;
            // With 100 the same selection goes through and starts a timer, and DestroyEverything
            // tears the scene down while that upgrade is still in progress.
            controller.BuyUpgradeWithCoins();
            DestroyEverything();

            // Two minutes on, past the one-minute timer, with the mock set again for the new load,
            // which completes the due upgrade at index 3.
            now = now.AddMinutes(2);
            MockTime(() => now);
            yield return LoadMenu();
            Assert.That(Global<IGoodsManager>().GetWeaponUpgradesLevels(1), Is.EqualTo(new[] {5, 0, 0, 1, 0, 0}));
        }

        /// <summary>
        /// Awaited first by every test: loads the menu, then writes a known player state through
        /// the goods manager.
        /// </summary>
        private IEnumerator LoadStartingMenu()
        {
            yield return LoadMenu();
            goods = Global<IGoodsManager>();
            goods.SetGoodsValue(GoodsType.BoughtWeapons, new List<int> {0, 1});
            goods.SetGoodsValue(GoodsType.EquipedWeapons, new[] {0, 1});
            goods.SetGoodsValue(GoodsType.EquipedConsumables, new[] {GoodsType.None, GoodsType.None});
            goods.SetGoodsValue(GoodsType.BoughtUpgrades, new Dictionary<int, int[]>());
            goods.Money = 5000;
            goods.AmmoBags = 0;
        }
    }
}
