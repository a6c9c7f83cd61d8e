/*
 * Connects the loadout screen to the goods manager. It repaints the two weapon slots and the two
 * consumable slots, builds the preview for a clicked slot, and swaps the contents of paired slots.
 * On focus it refreshes every slot and re-selects the remembered slot, on focus loss it stops the
 * preview, and on close it resets the remembered slot to the first weapon. Clicking an empty slot
 * opens the matching shop instead of showing a preview. The view numbers its slots 0 to 3, while
 * this controller counts within each kind and adds 2 for consumables when repainting.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.GunShop;
using Brarorix.Concept.Menu.Items;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Loadout
{
    /// <summary>
    /// Контроллер взаимодействия UI и бизнес логики для экрана лоадаута
    /// </summary>
    [Singleton]
    public class LoadoutUIController : BaseUIController, ILoadoutUIController
    {
        [Inject] private ILoadoutView view;
        [Inject] private IGoodsManager goodsManager;
        [Inject] private IItemShopView itemShopView;
        [Inject] private IGunShopView gunShopView;
        [Inject] private IUpgradeView upgradeView;

        /// <summary>
        /// Index within the kind named by currentGoodsType, not the view's 0 to 3 slot index.
        /// </summary>
        private int currentSlotIndex;
        private GoodsType currentGoodsType = GoodsType.EquipedWeapons;

        public override void OnFocus()
        {
            UpdateWeaponSlots();
            UpdateItemSlots();
            // Re-selecting the remembered slot rebuilds the preview each time focus returns. An
            // empty slot is left as it is, so focus coming back does not open its shop again.
            if (currentGoodsType == GoodsType.EquipedWeapons
                ? goodsManager.GetEquippedWeapons()[currentSlotIndex] != null
                : goodsManager.GetEquipedConsumables()[currentSlotIndex] != null)
            {
                ItemClicked(currentGoodsType, currentSlotIndex);
            }
        }

        public override void OnFocusLost()
        {
            view.StopShowModelPreview();
        }

        public override void OnClose()
        {
            base.OnClose();
            // Resetting here means the next OnFocus starts again from weapon slot 0.
            currentGoodsType = GoodsType.EquipedWeapons;
            currentSlotIndex = 0;
        }

        public void ItemClicked(GoodsType itemType, int slotIndex)
        {
            currentGoodsType = itemType;
            currentSlotIndex = slotIndex;
            GameObject preview = null;
            var name = string.Empty;
            // -1 tells the view to hide the power line; consumables keep this value because only
            // weapons set a power.
            var power = -1;
            switch (itemType)
            {
                case GoodsType.EquipedWeapons:
                    var weapon = goodsManager.GetEquippedWeapons()[slotIndex];
                    if (weapon == null)
                    {
                        gunShopView.Open();
                        return;
                    }
                    preview = weapon.PreviewModel;
                    name = weapon.NameKey;
                    // The power stat is cast to int, which drops any fraction.
                    power = (int)weapon[WeaponStatType.Power];
                    break;
                case GoodsType.EquipedConsumables:
                    var item = goodsManager.GetEquipedConsumables()[slotIndex];
                    if (item == null)
                    {
                        itemShopView.Open();
                        return;
                    }
                    preview = item.ShopModel;
                    name = item.Name;
                    break;
            }
            view.RepaintLoadoutItemPreview(preview, name, power);
        }

        public void WeaponSwitchClicked()
        {
            // Raw stored values are read so they can be written back in swapped order; slot 0's
            // value is saved first because the first ChangeEquipedWeapons call overwrites it.
            var oldWeapons = goodsManager.GetGoodsValue<int[]>(GoodsType.EquipedWeapons);
            var weapon0 = oldWeapons[0];
            goodsManager.ChangeEquipedWeapons(oldWeapons[1], 0);
            goodsManager.ChangeEquipedWeapons(weapon0, 1);
            UpdateWeaponSlots();
        }

        public void ItemSwitchClicked()
        {
            // Same swap as WeaponSwitchClicked, but consumables are stored as GoodsType values
            // rather than ints.
            var oldConsumables = goodsManager.GetGoodsValue<GoodsType[]>(GoodsType.EquipedConsumables);
            var consumable0 = oldConsumables[0];
            goodsManager.ChangeEquipedConsumable(oldConsumables[1], 0);
            goodsManager.ChangeEquipedConsumable(consumable0, 1);
            UpdateItemSlots();
        }

        private void UpdateWeaponSlots()
        {
            var weapons = goodsManager.GetEquippedWeapons();
            for (int i = 0; i < weapons.Length; i++)
            {
                var weapon = weapons[i];
                Sprite icon = null;
                string name = string.Empty;
                if (weapon != null)
                {
                    icon = weapon.Sprite;
                    name = weapon.NameKey; 
                }
                // Weapons pass -1 as the count, so their slots show no count text.
                view.RepaintLoadoutItem(i, weapon == null, icon, name, -1);
            }
        }

        private void UpdateItemSlots()
        {
            var consumables = goodsManager.GetEquipedConsumables();
            for (int i = 0; i < consumables.Length; i++)
            {
                var consumable = consumables[i];
                Sprite icon = null;
                string name = string.Empty;
                int count = -1;
                if (consumable != null)
                {
                    icon = consumable.Icon;
                    name = consumable.Name;
                    // The count shown is the player's stored amount of that consumable type.
                    count = goodsManager.GetGoodsValue<int>(consumable.ItemType);
                }
                // Consumable slots come after the two weapon slots in the view, so consumable 0 is
                // painted into view slot 2.
                view.RepaintLoadoutItem(i + 2, consumable == null, icon, name, count);
            }
        }
    }
}
