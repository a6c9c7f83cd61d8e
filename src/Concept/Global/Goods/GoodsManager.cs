/*
 * Once the preference manager is resolved, PostResolved builds one item per goods type, loads each
 * from preferences, keys it by its type and loads the set of upgrades in progress. Reads go
 * through GetGoodsValue. Writes go through SetGoodsValue, which saves the item and raises its
 * event through SaveAndRaise. The weapon and slot methods instead edit the held collection in
 * place and then call SaveAndRaise. A rise in a countable item's count can equip it into an empty
 * consumable slot, and weapon configs are built from ids together with their bought upgrade
 * levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Goods.GoodsItems;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods
{
    /// <summary>
    /// Holds one goods item of each type, loaded at start from the preferences; every change is
    /// saved at once and raised as the goods event of its item.
    /// </summary>
    [Singleton]
    [PostResolveDependency(typeof(IPreferenceManager))]
    public class GoodsManager : MonoBehaviour, IGoodsManager, IPostResolved
    {
        /// <summary>
        /// Length of the zero-filled level array returned for a weapon with no stored upgrades.
        /// </summary>
        private const int WeaponUpgradesCount = 6;
        private const string InProgressKeySuffix = "InProgress";

        [Inject] private InjectroContext context;
        [Inject] private IPreferenceManager preferenceManager;
        [Inject] private IWeaponManager weaponManager;
        [Inject] private IItemManager itemManager;
        [Inject] private ILoadSceneManager loadSceneManager;

        /// <summary>
        /// Null until PostResolved, so listeners added or events raised before then fail.
        /// </summary>
        private EventController<GoodsEventBase> eventController;
        private readonly Dictionary<GoodsType, IGoodsBase> goodsItems = new Dictionary<GoodsType, IGoodsBase>();
        /// <summary>
        /// Saved under its own key after every add and remove, apart from the goods items.
        /// </summary>
        private HashSet<UpgradeProgressInfo> upgradesInProgress;

        private string InProgressKey => KeysContainer.GoodsKeys[GoodsType.BoughtUpgrades] + InProgressKeySuffix;

        /// <summary>
        /// These properties go through the generic methods, so each setter also saves, raises the
        /// event and may auto-equip.
        /// </summary>
        public int Money
        {
            get { return GetGoodsValue<int>(GoodsType.Money); }
            set { SetGoodsValue(GoodsType.Money, value); }
        }

        public int Crystalls
        {
            get { return GetGoodsValue<int>(GoodsType.Crystalls); }
            set { SetGoodsValue(GoodsType.Crystalls, value); }
        }

        public int HealthPacks
        {
            get { return GetGoodsValue<int>(GoodsType.HealthPacks); }
            set { SetGoodsValue(GoodsType.HealthPacks, value); }
        }

        public int Grenades
        {
            get { return GetGoodsValue<int>(GoodsType.Grenades); }
            set { SetGoodsValue(GoodsType.Grenades, value); }
        }

        public int AmmoBags
        {
            get { return GetGoodsValue<int>(GoodsType.AmmoBag); }
            set { SetGoodsValue(GoodsType.AmmoBag, value); }
        }

        public int QuadDamage
        {
            get { return GetGoodsValue<int>(GoodsType.QuadDamage); }
            set { SetGoodsValue(GoodsType.QuadDamage, value); }
        }

        public int Adrenalin
        {
            get { return GetGoodsValue<int>(GoodsType.Adrenalin); }
            set { SetGoodsValue(GoodsType.Adrenalin, value); }
        }

        public void PostResolved()
        {
            // Built here because it needs the injected loadSceneManager.
            eventController = new EventController<GoodsEventBase>(loadSceneManager);

            IGoodsBase[] items =
            {
                new MoneyGoodsItem(), new CrystallsGoodsItem(), new HealthPacksGoodsItem(),
                new BronzeCratesGoodsItem(), new SilverCratesGoodsItem(), new GoldCratesGoodsItem(),
                new GrenadesGoodsItem(), new EquipedWeaponsGoodsItem(), new BoughtWeaponsGoodsItem(),
                new BoughtUpgradesGoodsItem(), new AmmoBagGoodsItem(), new EquipedUsableGoodsItem(),
                new SmallBatteriesGoodsItem(), new BigBatteriesGoodsItem(), new AdrenalinsGoodsItem(),
                new QuadDamageGoodsItem()
            };
            foreach (var item in items)
            {
                item.InitGoodsItem(context);
                // Dictionary.Add throws on a repeated key, so every item must report a distinct
                // GetItemType.
                goodsItems.Add(item.GetItemType(), item);
            }

            // An empty set is the default when nothing has been stored yet.
            upgradesInProgress = preferenceManager.LoadValue(InProgressKey, new HashSet<UpgradeProgressInfo>());
        }

        public T GetGoodsValue<T>(GoodsType type)
        {
            // T must match the item's value type, such as int for counters or List<int> for
            // BoughtWeapons, or the cast throws; a type with no item throws KeyNotFoundException.
            // Collection items return their held instance, so in-place edits change the item.
            return ((IGoodsItem<T>) goodsItems[type]).GetItemValue();
        }

        /// <summary>
        /// A countable item that grows is equipped into an empty consumable slot when it is used in
        /// the round.
        /// </summary>
        public void SetGoodsValue<T>(GoodsType type, T value)
        {
            var item = goodsItems[type];
            // Non-countable items count as 0 before and after, so they never auto-equip;
            // HealthPacks going from 0 to 3 gives 3 > 0 and calls AutoEquip.
            int oldCount = CountOf(item);
            ((IGoodsItem<T>) item).SetItemValue(value);
            // Saved and raised before any auto-equip, so listeners see the count change before the
            // slot change.
            SaveAndRaise(item);

            if (CountOf(item) > oldCount)
            {
                AutoEquip(type);
            }
        }

        public void ChangeGoodsValue<T>(GoodsType type, T value)
        {
            // Works only for int items, since value is unboxed as int; Money at 100 with
            // ChangeGoodsValue(Money, -30) becomes SetGoodsValue(Money, 70).
            SetGoodsValue(type, GetGoodsValue<int>(type) + (int) (object) value);
        }

        public T GetMaximumValue<T>(GoodsType type)
        {
            // Only countable types have a maximum; T must be int, because the boxed int is unboxed
            // to T.
            return (T) (object) ((SimpleGoodsItem) goodsItems[type]).MaxValue;
        }

        public T GetMinimumValue<T>(GoodsType type)
        {
            return (T) (object) ((SimpleGoodsItem) goodsItems[type]).MinValue;
        }

        public void AddListener(GoodsEventBase baseEvent, Action<GoodsEventBase> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void AddListener<T>(GoodsType type, Action<GoodsEventBase> action)
        {
            eventController.AddListener(goodsItems[type].GetGoodsItemEvent(), action);
        }

        public void RemoveListener<T>(GoodsType type, Action<GoodsEventBase> action)
        {
            eventController.RemoveListener(goodsItems[type].GetGoodsItemEvent(), action);
        }

        public void GiveUniversalReward(GoodsType type, int countOrId)
        {
            // For BoughtWeapons countOrId is a weapon id; for any other type it is added to the
            // count, which requires an int item.
            if (type == GoodsType.BoughtWeapons)
            {
                AddBoughtWeapon(countOrId);
                return;
            }

            ChangeGoodsValue(type, countOrId);
        }

        public List<WeaponConfig> GetBoughtWeapons()
        {
            return GetGoodsValue<List<int>>(GoodsType.BoughtWeapons).Select(GetWeapon).ToList();
        }

        public WeaponConfig GetBoughtWeaponConfig(int index)
        {
            var boughtWeapons = GetGoodsValue<List<int>>(GoodsType.BoughtWeapons);
            // An index out of range gives null instead of throwing.
            if (index < 0 || index >= boughtWeapons.Count)
            {
                return null;
            }

            return GetWeapon(boughtWeapons[index]);
        }

        public void AddBoughtWeapon(int weaponId)
        {
            // Edits the held list in place and then saves; the event is raised even when the
            // weapon was already owned.
            var boughtWeapons = GetGoodsValue<List<int>>(GoodsType.BoughtWeapons);
            if (!boughtWeapons.Contains(weaponId))
            {
                boughtWeapons.Add(weaponId);
            }

            SaveAndRaise(goodsItems[GoodsType.BoughtWeapons]);
        }

        /// <summary>
        /// A copy: levels are changed through the BoughtUpgrades goods value.
        /// </summary>
        public int[] GetWeaponUpgradesLevels(int weaponId)
        {
            int[] levels;
            // A missing or null entry gives six zero levels.
            if (!GetGoodsValue<Dictionary<int, int[]>>(GoodsType.BoughtUpgrades).TryGetValue(weaponId, out levels) || levels == null)
            {
                return new int[WeaponUpgradesCount];
            }

            // Cloned so that changes by the caller do not reach the stored levels.
            return (int[]) levels.Clone();
        }

        public void AddUpgradeToProgressList(UpgradeProgressInfo upgradeInfo)
        {
            // A HashSet, so adding an entry equal to one already held does not duplicate it; the
            // whole set is saved each time.
            upgradesInProgress.Add(upgradeInfo);
            preferenceManager.SaveValue(InProgressKey, upgradesInProgress);
        }

        public void RemoveUpgradeFromProgressList(UpgradeProgressInfo upgradeInfo)
        {
            upgradesInProgress.Remove(upgradeInfo);
            preferenceManager.SaveValue(InProgressKey, upgradesInProgress);
        }

        public List<UpgradeProgressInfo> GetUpgradesInProgress()
        {
            return upgradesInProgress.ToList();
        }

        /// <summary>
        /// A negative id marks an empty slot.
        /// </summary>
        public WeaponConfig[] GetEquippedWeapons()
        {
            // {2, -1} becomes the config for weapon 2 and null.
            return GetGoodsValue<int[]>(GoodsType.EquipedWeapons).Select(id => id < 0 ? null : GetWeapon(id)).ToArray();
        }

        public void ChangeEquipedWeapons(int weaponId, int slotIndex)
        {
            // An out-of-range slotIndex throws before anything is saved.
            GetGoodsValue<int[]>(GoodsType.EquipedWeapons)[slotIndex] = weaponId;
            SaveAndRaise(goodsItems[GoodsType.EquipedWeapons]);
        }

        public ItemConfig[] GetEquipedConsumables()
        {
            return GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables).Select(itemManager.GetItemConfig).ToArray();
        }

        public void ChangeEquipedConsumable(GoodsType itemType, int slotIndex)
        {
            GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables)[slotIndex] = itemType;
            SaveAndRaise(goodsItems[GoodsType.EquipedConsumables]);
        }

        private WeaponConfig GetWeapon(int weaponId)
        {
            return weaponManager.GetWeapon(weaponId, GetWeaponUpgradesLevels(weaponId));
        }

        private void SaveAndRaise(IGoodsBase item)
        {
            item.SaveGoodsItem();
            // A new event object is taken from the item on each raise.
            eventController.RaiseEvent(item.GetGoodsItemEvent());
        }

        private static int CountOf(IGoodsBase item)
        {
            var simpleItem = item as SimpleGoodsItem;
            return simpleItem == null ? 0 : simpleItem.GetItemValue();
        }

        /// <summary>
        /// A slot whose goods type has no item config (None) is empty.
        /// </summary>
        private void AutoEquip(GoodsType type)
        {
            var itemConfig = itemManager.GetItemConfig(type);
            var slots = GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables);
            // Stops when the type has no config, is not used in the round, or already sits in a
            // slot.
            if (itemConfig == null || itemConfig.ItemUsageType != ItemUsageType.UseInGame || slots.Contains(type))
            {
                return;
            }

            // The first empty slot is filled through ChangeEquipedConsumable, which saves and
            // raises; with slots {Grenades, None}, gaining HealthPacks fills slot 1, and when
            // every slot is full nothing changes.
            for (int i = 0; i < slots.Length; i++)
            {
                if (itemManager.GetItemConfig(slots[i]) == null)
                {
                    ChangeEquipedConsumable(type, i);
                    return;
                }
            }
        }
    }
}
