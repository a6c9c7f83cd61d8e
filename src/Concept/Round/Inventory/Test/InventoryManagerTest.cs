/*
 * Play-mode integration tests that load a scene with a real inventory manager and check its ammo
 * counts, weapon switching, consumable use and inventory events. Each test builds NSubstitute
 * mocks for the scenario, player, input, goods and pool managers and adds them to Mocks before
 * LoadScene. It then fetches beans from context and drives the inventory through direct calls and
 * raised input events. The input and goods mocks keep dictionaries, so subscriptions and goods
 * counts persist like real state. TearDown destroys root objects and resets Time.timeScale so one
 * test's scene and slow motion cannot leak into the next.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Goods.Test;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Inventory.UsableItems;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test;
using Brarorix.Injectro.Test.Integration;

using NSubstitute;

using NUnit.Framework;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using static UnityEngine.Object;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Inventory.Test
{
    public class InventoryManagerTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// Full 20-round clip with 200 carried; Damage 100 tells the tests this weapon is current.
        /// MockGoodsManager also returns this field as bought weapon 0, even in tests that declare
        /// a local of the same name.
        /// </summary>
        private WeaponConfig weapon1 = new WeaponConfig
        {
            CartrigeAmmo = 20,
            CarriedAmmo = 200,
            Stats = new[]
            {
                new WeaponStat { StatType = WeaponStatType.Damage, Value = 100f },
                new WeaponStat { StatType = WeaponStatType.CartrigeClipSize, Value = 20f },
                new WeaponStat { StatType = WeaponStatType.ReloadSpeed, Value = 1f }
            }
        };

        /// <summary>
        /// Second weapon with a 10-round clip and Damage 200, which distinguishes it from weapon1
        /// after a switch.
        /// </summary>
        private WeaponConfig weapon2 = new WeaponConfig
        {
            CartrigeAmmo = 10,
            CarriedAmmo = 100,
            Stats = new[]
            {
                new WeaponStat { StatType = WeaponStatType.Damage, Value = 200f },
                new WeaponStat { StatType = WeaponStatType.CartrigeClipSize, Value = 10f },
                new WeaponStat { StatType = WeaponStatType.ReloadSpeed, Value = 1f }
            }
        };

        protected override string SceneName => "InventoryTestScene";

        [UnityTest]
        public IEnumerator Weapon_change_and_ammo_managment()
        {
            // Weapons are handed over in this order, and the first assertions show weapon1 starts
            // as the current weapon.
            var scenarioManager = Substitute.For<IScenarioManager>();
            scenarioManager.GetActualWeapons().Returns(new[] { weapon1, weapon2 });
            Mocks.Add<IScenarioManager>(scenarioManager);

            var playerManager = Substitute.For<IPlayerManager>();
            playerManager.AvaibleToShoot().Returns(true);
            Mocks.Add<IPlayerManager>(playerManager);

            // Input must be mocked before LoadScene so that scene objects subscribe to the
            // dictionary-backed mock.
            MockInputManager();
            yield return LoadScene();

            var inventoryManager = context.GetBean<IInventoryManager>();
            var inputManager = context.GetBean<IInputManager>();

            Assert.That(inventoryManager.GetCurrentWeaponConfig()[WeaponStatType.Damage], Is.EqualTo(100));
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(200));

            // Twenty shots empty the 20-round clip: 20 → 0.
            for (int i = 0; i < 20; i++)
            {
                inventoryManager.DecreaseAmmo();
            }
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(0));
            // Asking to shoot with an empty clip starts a reload. The 1.5 s wait lets it finish,
            // moving 20 rounds from carried ammo: clip 20, carried 200 − 20 = 180.
            inventoryManager.AvaibleToShoot();
            yield return new WaitForSeconds(1.5f);

            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(20));
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(180));

            // Five shots leave weapon1 with 15 rounds, a value checked again after switching back.
            for (int i = 0; i < 5; i++)
            {
                inventoryManager.DecreaseAmmo();
            }

            // Two reload presses are followed at once by a weapon change, before any time passes,
            // so this reload never completes.
            inputManager.RaiseInputEvent(InputType.Reload, 0, true);
            inputManager.RaiseInputEvent(InputType.Reload, 0, true);

            inputManager.RaiseInputEvent(InputType.ChangeWeapon, 0, true);

            // Weapon2 is now current: Damage 200 and its untouched 10-round clip.
            Assert.That(inventoryManager.GetCurrentWeaponConfig()[WeaponStatType.Damage], Is.EqualTo(200));
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(10));

            for (int i = 0; i < 5; i++)
            {
                inventoryManager.DecreaseAmmo();
            }

            // Ten minus five shots leaves 5 rounds.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(5));

            // A completed reload of weapon2 refills 5 rounds: clip 10, carried 100 − 5 = 95.
            inputManager.RaiseInputEvent(InputType.Reload, 0, true);
            yield return new WaitForSeconds(1.5f);

            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(10));
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(95));

            inputManager.RaiseInputEvent(InputType.ChangeWeapon, 0, true);

            Assert.That(inventoryManager.GetCurrentWeaponConfig()[WeaponStatType.Damage], Is.EqualTo(100));
            // Weapon1 still holds 15 rounds, showing the interrupted reload did not refill it.
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CartrigeAmmo, Is.EqualTo(15));

            // Four reload requests occur in this test, and exactly three are expected to reach the
            // player manager.
            playerManager.Received(3).PlayerReload();
        }

        [UnityTest]
        public IEnumerator Usable_items()
        {
            var scenarioManager = Substitute.For<IScenarioManager>();

            // These locals shadow the fields and are passed only to the scenario manager; weapon2
            // here has no ReloadSpeed stat.
            var weapon1 = new WeaponConfig { ID = 0, CartrigeAmmo = 20, CarriedAmmo = 200, Stats = new[] { new WeaponStat { StatType = WeaponStatType.Damage, Value = 100f }, new WeaponStat { StatType = WeaponStatType.CartrigeClipSize, Value = 20f } } };
            var weapon2 = new WeaponConfig { ID = 1, CartrigeAmmo = 10, CarriedAmmo = 100, Stats = new[] { new WeaponStat { StatType = WeaponStatType.Damage, Value = 200f }, new WeaponStat { StatType = WeaponStatType.CartrigeClipSize, Value = 20f } } };

            scenarioManager.GetActualWeapons().Returns(new[] { weapon1, weapon2 });
            Mocks.Add<IScenarioManager>(scenarioManager);

            var playerManager = Substitute.For<IPlayerManager>();
            playerManager.AvaibleToShoot().Returns(true);
            Mocks.Add<IPlayerManager>(playerManager);

            var shootManager = Substitute.For<IShootManager>();
            Mocks.Add<IShootManager>(shootManager);

            MockInputManager();
            // Slot 0 starts as HealthPacks and slot 1 as GoodsType.None.
            MockGoodsManager();

            var poolManager = MockPoolManager();
            yield return LoadScene();

            var inventoryManager = context.GetBean<IInventoryManager>();
            var goodsManager = context.GetBean<IGoodsManager>();
            var inputManager = context.GetBean<IInputManager>();

            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(200));

            // One health pack makes UseSlot(0) heal the player by 50.
            goodsManager.HealthPacks += 1;
            inventoryManager.UseSlot(0);
            playerManager.Received(1).HealPlayer(50);

            goodsManager.HealthPacks += 1;
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne, 0, true);
            playerManager.Received(2).HealPlayer(50);

            //no usage - no resource
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne, 0, true);
            // The count stays at two, so a press with zero packs neither heals nor fails.
            playerManager.Received(2).HealPlayer(50);

            //add ammo
            goodsManager.AmmoBags += 2;
            // Slot two still holds GoodsType.None, so the bags are not used and carried ammo stays
            // 200.
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo, 0, true);
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(200));

            // With an ammo bag in slot two, each use adds 100 carried rounds: 200 → 300 → 400,
            // using both bags.
            goodsManager.ChangeEquipedConsumable(GoodsType.AmmoBag, 1);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo, 0, true);
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(300));

            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo, 0, true);
            Assert.That(inventoryManager.GetCurrentWeaponConfig().CarriedAmmo, Is.EqualTo(400));

            //grenade usage
            goodsManager.Grenades += 1;
            // The grenade replaces the health pack in slot one.
            goodsManager.ChangeEquipedConsumable(GoodsType.Grenades, 0);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne, 0, true);
            playerManager.Received(1).PlayItemUsingAnimation(GoodsType.Grenades);
            // The grenade instance is not taken from the pool at once; it appears only after the
            // 0.3 s wait.
            poolManager.DidNotReceive().GetFromPool(Arg.Any<GrenadeInstance>());

            yield return new WaitForSeconds(0.3f); //grenade explosion
            poolManager.Received().GetFromPool(Arg.Any<GrenadeInstance>());
            // Still two heals, so the grenade use did not heal.
            playerManager.Received(2).HealPlayer(50);

            //quad damage
            goodsManager.QuadDamage += 1;
            goodsManager.ChangeEquipedConsumable(GoodsType.QuadDamage, 0);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne, 0, true);
            playerManager.Received(1).PlayItemUsingAnimation(GoodsType.QuadDamage);
            // Only the fact of the call is checked, not the multiplier value.
            shootManager.Received().SetDamageMultiplier(Arg.Any<float>());

            //adrenalin
            goodsManager.Adrenalin += 1;
            goodsManager.ChangeEquipedConsumable(GoodsType.Adrenalin, 0);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne, 0, true);
            playerManager.Received(1).PlayItemUsingAnimation(GoodsType.Adrenalin);
            // Adrenalin changes the global time scale, and it must be back to 1 after the 1.1 s
            // wait.
            Assert.That(Time.timeScale, Is.Not.EqualTo(1));
            yield return new WaitForSeconds(1.1f); //time scale normalize
            Assert.That(Time.timeScale, Is.EqualTo(1));
        }

        [UnityTest]
        public IEnumerator Inventory_events()
        {
            var scenarioManager = Substitute.For<IScenarioManager>();
            // A single weapon, so every weapon change cycles back to the same weapon.
            var weapon1 = new WeaponConfig { CartrigeAmmo = 20, CarriedAmmo = 200, Stats = new[] { new WeaponStat { StatType = WeaponStatType.Damage, Value = 100f }, new WeaponStat { StatType = WeaponStatType.CartrigeClipSize, Value = 20f }, 
                                                                                                   new WeaponStat { StatType = WeaponStatType.ReloadSpeed, Value = 1f } } };
            scenarioManager.GetActualWeapons().Returns(new[] { weapon1 });
            Mocks.Add<IScenarioManager>(scenarioManager);

            var playerManager = Substitute.For<IPlayerManager>();
            playerManager.AvaibleToShoot().Returns(true);
            Mocks.Add<IPlayerManager>(playerManager);

            var eventReciever = Substitute.For<IEventTestReciever>();

            MockGoodsManager();
            MockInputManager();
            MockPoolManager();
            yield return LoadScene();

            var inventoryManager = context.GetBean<IInventoryManager>();
            var inputManager = context.GetBean<IInputManager>();
            var goodsManager = context.GetBean<IGoodsManager>();

            // The four listeners forward to a substitute so that Received can count each event
            // type.
            inventoryManager.AddListener(new InventoryEventItemUsed(), baseInventoryEvent => eventReciever.OnInventoryEventItemUsed(), EventContextType.Scene);
            inventoryManager.AddListener(new InventoryEventChangeWeapon(), baseInventoryEvent => eventReciever.OnInventoryEventChangeWeapon(), EventContextType.Scene);
            inventoryManager.AddListener(new InventoryEventCartridgeAmmo(), baseInventoryEvent => eventReciever.OnInventoryEventCartridgeAmmo(), EventContextType.Scene);
            inventoryManager.AddListener(new InventoryEventCarriedAmmo(), baseInventoryEvent => eventReciever.OnInventoryEventCariedAmmo(), EventContextType.Scene);

            //item usage events
            goodsManager.AmmoBags += 1;
            goodsManager.HealthPacks += 1;
            goodsManager.Grenades += 1;
            // Item trace: the health pack in slot one fires ItemUsed (1). Slot two is None and
            // fires nothing. The equipped ammo bag fires ItemUsed (2) plus CarriedAmmo (1). The
            // equipped grenade fires ItemUsed (3).
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne, 0, true);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo, 0, true);
            goodsManager.ChangeEquipedConsumable(GoodsType.AmmoBag, 1);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotTwo, 0, true);
            goodsManager.ChangeEquipedConsumable(GoodsType.Grenades, 0);
            inputManager.RaiseInputEvent(InputType.UseConsumableSlotOne, 0, true);

            eventReciever.Received(3).OnInventoryEventItemUsed();
            eventReciever.Received(1).OnInventoryEventCariedAmmo();

            // Each shot fires one CartridgeAmmo event: five in total.
            for (int i = 0; i < 5; i++)
            {
                inventoryManager.DecreaseAmmo();
            }
            eventReciever.Received(5).OnInventoryEventCartridgeAmmo();

            //change weapon event
            for (int i = 0; i < 3; i++)
            {
                inputManager.RaiseInputEvent(InputType.ChangeWeapon, 0, true);
            }
            eventReciever.Received(3).OnInventoryEventChangeWeapon();

            //cartridge and carried ammo events
            inputManager.RaiseInputEvent(InputType.Reload, 0, true);
            yield return new WaitForSeconds(1.5f);

            eventReciever.Received(6).OnInventoryEventCartridgeAmmo();
            eventReciever.Received(2).OnInventoryEventCariedAmmo();
        }

        [TearDown]
        public void DestroyEveryObject()
        {
            // Collects every active GameObject, including objects created outside the loaded scene
            // such as the pooled grenade clones.
            var objects = FindObjectsOfType<GameObject>();
            var objectsDestroyed = 0;
            foreach(var gameObject in objects)
            {
                // Unity's == reports destroyed objects as null, so entries destroyed earlier in
                // this loop are skipped.
                if (gameObject == null)
                {
                    continue;
                }
                // Only roots are destroyed; DestroyImmediate on a root also removes its children,
                // so they need no separate pass.
                if (gameObject.transform.parent == null)
                {
                    GameObject.DestroyImmediate(gameObject);
                    objectsDestroyed++;
                }
            }
            Debug.LogFormat("{0} objects destroyed", objectsDestroyed);

            // The adrenalin test changes the time scale, and later tests expect it to be 1.
            Time.timeScale = 1;
        }

        /// <summary>
        /// Pooling is replaced by plain instantiate and destroy. The substitute is returned so a
        /// test can assert GetFromPool calls.
        /// </summary>
        private IPoolManager MockPoolManager()
        {
            var poolManager = Substitute.For<IPoolManager>();
            Mocks.Add<IPoolManager>(poolManager);
            // Each request clones the prefab passed in and returns the clone's GrenadeInstance
            // component.
            poolManager.GetFromPool(Arg.Any<GrenadeInstance>()).Returns(args => GameObject.Instantiate(((GrenadeInstance)args[0]).gameObject).GetComponent<GrenadeInstance>());
            poolManager.When(manager => manager.ReturnToPool(Arg.Any<GrenadeInstance>())).Do(args => GameObject.Destroy(((GrenadeInstance)args[0]).gameObject));

            return poolManager;
        }

        private void MockGoodsManager()
        {
            // Holds goods counts keyed by type, standing in for persistent goods storage.
            var testDictionary = new Dictionary<GoodsType, int>();
            var goodsManager = Substitute.For<IGoodsManagerForMock>();

            // The same array instance is returned by GetEquipedConsumables, so in-place
            // replacements below are visible to later reads.
            var consumables = new ItemConfig[] { new ItemConfig(GoodsType.HealthPacks), new ItemConfig(GoodsType.None) };
            // Both starting slots get UsingCooldown −1, and ChangeEquipedConsumable applies the
            // same value to replacement items.
            consumables[0].UsingCooldown = consumables[1].UsingCooldown = -1;

            // Set inserts the key if missing, then overwrites the count with the cast int.
            goodsManager.When(manager => manager.SetGoodsValue(Arg.Any<GoodsType>(), Arg.Any<object>()))
                .Do(info =>
                    {
                        var type = (GoodsType)info[0];
                        if(!testDictionary.ContainsKey(type))
                        {
                            testDictionary.Add(type, 0);
                        }
                        testDictionary[type] = (int)info[1];
                    });
            
            // Change adds a delta in place. The type must already exist in the dictionary, or the
            // indexer throws KeyNotFoundException.
            goodsManager.When(manager => manager.ChangeGoodsValue(Arg.Any<GoodsType>(), Arg.Any<object>()))
                .Do(info =>
                    {
                        testDictionary[(GoodsType)info[0]] += (int)info[1];
                    });
            //equipment
            goodsManager.GetEquipedConsumables().Returns(info => consumables);
            goodsManager.GetBoughtWeaponConfig(0).Returns(weapon1);
            goodsManager.GetBoughtWeaponConfig(1).Returns(weapon2);
            // The int argument is the slot index, 0 or 1 here. Any other index throws
            // IndexOutOfRangeException on the two-element array.
            goodsManager.When(manager => manager.ChangeEquipedConsumable(Arg.Any<GoodsType>(), Arg.Any<int>()))
                .Do(info =>
                    {
                        consumables[(int)info[1]] = new ItemConfig((GoodsType)info[0]);
                        consumables[(int)info[1]].UsingCooldown = -1;
                    });
            
            // Types never set read as 0, so an empty stock makes item use a no-op rather than an
            // error.
            goodsManager.GetGoodsValue<int>(Arg.Any<GoodsType>()).Returns(info => testDictionary.ContainsKey((GoodsType)info[0]) ? testDictionary[(GoodsType)info[0]] : 0);

            Mocks.Add(goodsManager);
        }

        private void MockInputManager()
        {
            // One multicast delegate per input type, so several subscribers to the same input all
            // run on a raise.
            var actions = new Dictionary<InputType, Action<float>>();

            var inputManager = Substitute.For<IInputManager>();
            inputManager.When(manager => manager.SubscribeToInputEvent(Arg.Any<InputType>(), Arg.Any<Action<float>>())).Do(info =>
            {
                var key = (InputType)info[0];
                if (!actions.ContainsKey(key))
                {
                    // The entry starts null, and combining null with the handler yields just the
                    // handler.
                    actions.Add(key, null);
                }
                actions[key] += (Action<float>)info[1];
            });

            // Only raises whose third argument is true are forwarded. Raising a type nobody
            // subscribed to throws KeyNotFoundException.
            inputManager.When(manager => manager.RaiseInputEvent(Arg.Any<InputType>(), Arg.Any<float>(), true)).Do(info =>
            {
                actions[(InputType)info[0]]((float)info[1]);
            });

            Mocks.Add(inputManager);
        }

        /// <summary>
        /// Substituted in Inventory_events so Received can count how many times each inventory
        /// event was delivered.
        /// </summary>
        public interface IEventTestReciever
        {
            void OnInventoryEventItemUsed();
            void OnInventoryEventChangeWeapon();
            void OnInventoryEventCartridgeAmmo();
            void OnInventoryEventCariedAmmo();
        }
    }
}
