/*
 * Runs a round's weapons, ammo, reloading and two consumable slots. PostResolved creates the event
 * controller, collects usable items from child objects, takes the weapon pack from the scenario
 * manager, selects the first non-null weapon and subscribes to four input types. A reload is
 * timed: StartReloading sets reloadStopTime, and Update finishes the reload once Time.time reaches
 * it. Ammo counts live on the current WeaponConfig, and each change is broadcast as an
 * InventoryEventBase subclass through the event controller.
 */
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Inventory.UsableItems;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory
{
    [Singleton]
    [PostResolveDependency(typeof(IScenarioManager), typeof(IInputManager), typeof(IGoodsManager))]
    public class InventoryManager : MonoBehaviour, IInventoryManager, IPostResolved, IBean, IEventController<InventoryEventBase>
    {
        private EventController<InventoryEventBase> eventController;
        private WeaponConfig[] weaponPack;

        [Inject]
        private IGoodsManager goodsManager;

        [Inject]
        private IScenarioManager scenarioManager;

        [Inject]
        private IInputManager inputManager;

        [Inject]
        private IPlayerManager playerManager;

        [Inject]
        private ILoadSceneManager loadSceneManager;

        [Inject]
        private IShootManager shootManager;

        [Inject]
        private InjectroContext context;

        [Inject]
        private ISoundManager soundManager;

        private float reloadStopTime = -1f;

        /// <summary>
        /// The index stays -1 until PostResolved's first SwitchWeapon, so reading this earlier
        /// fails.
        /// </summary>
        private WeaponConfig CurrentWeapon => weaponPack[currentWeaponIndex];
        private int currentWeaponIndex = -1;

        /// <summary>
        /// Reads and writes go to the current WeaponConfig, so each weapon keeps its own counts
        /// across switches.
        /// </summary>
        private int CartridgeAmmo
        {
            get { return CurrentWeapon.CartrigeAmmo; }
            set { CurrentWeapon.CartrigeAmmo = value; }
        }
        private int CarriedAmmo
        {
            get { return CurrentWeapon.CarriedAmmo; }
            set { CurrentWeapon.CarriedAmmo = value; }
        }


        private int CartrigeClipSize => (int)CurrentWeapon[WeaponStatType.CartrigeClipSize];
        /// <summary>
        /// -1 is the not-reloading sentinel that AbortReloading restores.
        /// </summary>
        private bool IsReloading => reloadStopTime != -1;
        /// <summary>
        /// The reciprocal of the ReloadSpeed stat: a speed of 2 gives 0.5 s, and a speed of 0 gives
        /// infinity, so Update never finishes that reload.
        /// </summary>
        private float ReloadTime => 1f / CurrentWeapon[WeaponStatType.ReloadSpeed];

        private readonly Dictionary<GoodsType, IUsableItem> consumables = new Dictionary<GoodsType, IUsableItem>();
        /// <summary>
        /// InitConsumableItems replaces these defaults with the goods manager's equipped items.
        /// </summary>
        private ItemConfig[] equipedConsumables = new ItemConfig[] 
                                            {new ItemConfig(GoodsType.HealthPacks), new ItemConfig(GoodsType.AmmoBag)};
        /// <summary>
        /// Cooldown end times for each slot, in DateTime ticks; -1 is below any current tick count,
        /// so the slot is ready.
        /// </summary>
        private long[] cooldowns = new long[] {-1, -1 };
        private int reloadSoundID = -1;

        public void PostResolved()
        {
            eventController = new EventController<InventoryEventBase>(loadSceneManager, true);
            InitConsumableItems();
            weaponPack = scenarioManager.GetActualWeapons();
            SwitchWeapon();

            // The raised value f is ignored, so even a logical false (0) triggers the action.
            inputManager.SubscribeToInputEvent(InputType.Reload, (f) => StartReloading());
            inputManager.SubscribeToInputEvent(InputType.ChangeWeapon, (f) => SwitchWeapon());
            inputManager.SubscribeToInputEvent(InputType.UseConsumableSlotOne, (f) => UseSlot(0));
            inputManager.SubscribeToInputEvent(InputType.UseConsumableSlotTwo, (f) => UseSlot(1));
        }

        public bool AvaibleToShoot()
        {
            // An empty cartridge with ammo in reserve starts a reload automatically, and shooting
            // stays blocked until FinishReloading.
            if (CartridgeAmmo == 0 && CarriedAmmo > 0)
            {
                StartReloading();
            }
            return CartridgeAmmo >= 1 && !IsReloading;
        }

        public void DecreaseAmmo()
        {
            // The count never drops below zero, and the event fires only when a round is actually
            // removed.
            if (CartridgeAmmo >= 1)
            {
                CartridgeAmmo -= 1;
                eventController.RaiseEvent(new InventoryEventCartridgeAmmo() { Value = CartridgeAmmo });
            }
        }

        public void UseSlot(int slotIndex)
        {
            ItemConfig itemConfig = equipedConsumables[slotIndex];
            // A slot is skipped when it is empty, holds GoodsType.None, or its goods count is
            // below 1.
            if (itemConfig == null || itemConfig.ItemType == GoodsType.None || goodsManager.GetGoodsValue<int>(itemConfig.ItemType) < 1)
            {
                return;
            }

            if (cooldowns[slotIndex] > DateTime.Now.Ticks)
            {
                return;
            }
            // A UsingCooldown of 2.5 adds 2.5 × 10,000,000 = 25,000,000 ticks. The cooldown is set
            // before the item is used.
            cooldowns[slotIndex] = DateTime.Now.Ticks + (long)(itemConfig.UsingCooldown * TimeSpan.TicksPerSecond);
            UseItem(itemConfig.ItemType);
        }

        public void UseBonus(GoodsType goodType)
        {
            
            // Calling this directly applies the effect without touching goods, cooldowns or
            // events, and it throws for types with no child usable item.
            if (!consumables.TryGetValue(goodType, out IUsableItem item))
            {
                throw new Exception($"Can't find usable item of type {goodType}");
            }

            item.UseItem();
        }

        public void AddAmmo(int amount)
        {
            // Only the current weapon's reserve grows, and the clip size sets no cap here.
            CarriedAmmo += amount;
            eventController.RaiseEvent(new InventoryEventCarriedAmmo() { Value = CarriedAmmo });
        }

        public long GetEquipedItemColldownEnd(int slotIndex)
        {
            return cooldowns[slotIndex];
        }

        public WeaponConfig GetCurrentWeaponConfig()
        {
            return CurrentWeapon;
        }

        public void AddListener(InventoryEventBase baseEvent, Action<InventoryEventBase> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(InventoryEventBase baseEvent, Action<InventoryEventBase> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        private void Update()
        {
            // While a reload runs the stop time is positive, and the -1 sentinel fails this check.
            if (reloadStopTime > 0 && Time.time >= reloadStopTime)
            {
                FinishReloading();
            }
        }

        private void InitConsumableItems()
        {
            // Passing true includes inactive children; a second child reporting the same GoodsType
            // makes Add throw.
            var usableItems = GetComponentsInChildren<IUsableItem>(true);
            foreach (var item in usableItems)
            {
                consumables.Add(item.GetItemType(), item);
                item.InitItem(context);
            }
            equipedConsumables = goodsManager.GetEquipedConsumables();
        }

        private void StartReloading()
        {
            // Nothing starts if a reload is already running, the reserve is empty or the clip is
            // full.
            if (reloadStopTime > 0 || CarriedAmmo == 0 || CartridgeAmmo == CartrigeClipSize) return;
            
            reloadStopTime = Time.time + ReloadTime;
            playerManager.PlayerReload();
            reloadSoundID = soundManager.Play(CurrentWeapon.RechargeSound,
                playerManager.GetProjectionMuzzlePoint(), 1f);
        }
        
        private void FinishReloading()
        {
            
            // Cartridge and reserve are pooled, then the clip is refilled from the pool. Clip 10,
            // cartridge 3, carried 20 gives pool 23, cartridge 10, carried 13. With carried 4 and
            // cartridge 0 the result is cartridge 4, carried 0.
            CarriedAmmo += CartridgeAmmo;
            CartridgeAmmo = CartrigeClipSize >= CarriedAmmo ? CarriedAmmo : CartrigeClipSize;
            CarriedAmmo -= CartridgeAmmo;
            eventController.RaiseEvent(new InventoryEventCartridgeAmmo() { Value = CartridgeAmmo });
            eventController.RaiseEvent(new InventoryEventCarriedAmmo() { Value = CarriedAmmo });
            // Clears the timer and stops the reload sound.
            AbortReloading();
        }
        
        private void AbortReloading()
        {
            reloadStopTime = -1;
            if (reloadSoundID != -1)
            {
                soundManager.Stop(reloadSoundID);
            }
        }

        private void SwitchWeapon()
        {
            int weaponCount = weaponPack.Length;
            // Steps to the next slot with wrap-around: with 3 weapons, index 2 becomes 0, and the
            // first call moves -1 to 0. An empty pack makes the modulo throw
            // DivideByZeroException.
            currentWeaponIndex = (currentWeaponIndex + 1) % weaponCount;
            if (CurrentWeapon == null)
            {
                SetNextWeaponIndex();
            }
            if (CurrentWeapon == null)
            {
                // Reached when every slot is null; SetNextWeaponIndex then leaves the index on the
                // last slot it checked.
                throw new Exception("No equipped weapons");
            }
            // Switching cancels any running reload without moving ammo.
            AbortReloading();
            playerManager.SetWeapon(CurrentWeapon);
            shootManager.WeaponChanged();
            eventController.RaiseEvent(new InventoryEventChangeWeapon() { Value = CurrentWeapon });
        }

        private void SetNextWeaponIndex()
        {
            int weaponCount = weaponPack.Length;
            // Checks every slot once, starting at the current index: with 3 weapons and index 1 it
            // tests 1, 2, 0.
            for (int i = currentWeaponIndex, end = weaponCount + currentWeaponIndex; i < end; ++i)
            {
                currentWeaponIndex = i % weaponCount;
                if (CurrentWeapon != null)
                {
                    return;
                }
            }
        }

        private void UseItem(GoodsType goodType)
        {
            // The goods count is reduced before the effect runs, so if UseBonus throws, the
            // decrement and the slot's cooldown have already taken place.
            goodsManager.ChangeGoodsValue(goodType, -1);
            UseBonus(goodType);
            eventController.RaiseEvent(new InventoryEventItemUsed(){Value = goodType});
        }
    }
}
