/*
 * Shows the icon, count and cooldown of the consumable equipped in slot SlotIndex, reading the
 * slot list from the goods manager. PostResolved renders once, then reruns OnItemChange whenever
 * the equipped list changes. OnItemChange hides the display for empty slots and swaps the per-item
 * count listener when the item type changes. Only round displays fetch the inventory manager and
 * update the cooldown slider, polled from Update through SlowUpdateProc. Round displays are
 * disabled in Challenge missions and never subscribe there.
 */
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameUI.Displays
{
    public class EquippedConsumableDisplay : MonoBehaviour, IPostResolved
    {
        private const float SlowUpdateDeltaTime = 0.1f;
        [Inject] private IGoodsManager goodsManager = null;
        [Inject] private IInfoStashManager infoStashManager = null;
        /// <summary>
        /// Fetched from the scene context, and only for round displays, because only they read
        /// cooldowns.
        /// </summary>
        private IInventoryManager inventoryManager = null;
        /// <summary>
        /// Created in PostResolved after the first OnItemChange; a display hidden there gets no
        /// Update calls until it is shown again, by which time this is set.
        /// </summary>
        private SlowUpdateProc slowUpdate = null;

        /// <summary>
        /// Index into the equipped consumables array that this display mirrors.
        /// </summary>
        public int SlotIndex = 0;

        public Image IconImage = null;
        public Text CountText = null;

        public bool IsRoundDisplay = false;
        public Slider CooldownSlider = null;

        private GoodsType currentType = GoodsType.None;
        /// <summary>
        /// Count starts at -1 so the first OnItemCountChange always writes the text for normal
        /// counts.
        /// </summary>
        private int currentValue = -1;
        private long currentCooldown = 0;
        /// <summary>
        /// The delegate is kept so the same instance can be passed to RemoveListener when the item
        /// type changes.
        /// </summary>
        private Action<GoodsEventBase> countListener = null;

        public void PostResolved()
        {
            // In Challenge missions a round display is turned off before any listener is added, so
            // it stays off.
            if (IsRoundDisplay && infoStashManager.GetLineType() == MissionsLineType.Challenge)
            {
                gameObject.SetActive(false);
                return;
            }

            OnItemChange();
            goodsManager.AddListener<GoodsType[]>(GoodsType.EquipedConsumables, eventBase => OnItemChange());

            slowUpdate = new SlowUpdateProc(UpdateCooldown, SlowUpdateDeltaTime);
            if (IsRoundDisplay)
            {
                inventoryManager = SceneContext.Instance.GetBean<IInventoryManager>();
            }
        }

        private void OnItemChange()
        {
            var equipedConsumables = goodsManager.GetEquipedConsumables();
            // Slots beyond the equipped list, or empty ones, hide the display; a slot filled later
            // shows it again.
            if (equipedConsumables.Length <= SlotIndex)
            {
                gameObject.SetActive(false);
                return;
            }

            var equipedConsumable = equipedConsumables[SlotIndex];
            if (equipedConsumable == null || equipedConsumable.ItemType == GoodsType.None)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            // The slider works in ticks to match UpdateCooldown; a 1.5 s cooldown gives 1.5 ×
            // 10,000,000 = 15,000,000.
            CooldownSlider.maxValue = (long)(equipedConsumable.UsingCooldown * TimeSpan.TicksPerSecond);
            
            // Listeners and the icon change only when the type changes; re-equipping the same type
            // only refreshes the slider maximum.
            if (currentType != equipedConsumable.ItemType)
            {
                // None marks that no count listener is registered yet.
                if (currentType != GoodsType.None)
                {
                    goodsManager.RemoveListener<int>(currentType, countListener);
                }

                IconImage.sprite = equipedConsumable.GameplaySprite;
                currentType = equipedConsumable.ItemType;

                // The count is refreshed before the new listener is added, so the label is correct
                // right away.
                OnItemCountChange();
                countListener = eventBase => OnItemCountChange();
                goodsManager.AddListener<int>(currentType, countListener);
            }
        }

        private void OnItemCountChange()
        {
            int value = goodsManager.GetGoodsValue<int>(currentType);
            if (value != currentValue)
            {
                CountText.text = value.ToString();
                currentValue = value;
            }
        }

        private void Update()
        {
            slowUpdate.ProceedOnFixedUpdate();
        }


        private void UpdateCooldown()
        {
            if (!IsRoundDisplay)
            {
                return;
            }

            // Remaining ticks until the slot's cooldown end; an end 5,000,000 ticks after now
            // gives 0.5 s, a third of a 15,000,000 maximum.
            currentCooldown = inventoryManager.GetEquipedItemColldownEnd(SlotIndex) - DateTime.Now.Ticks;

            // The slider shows only while time remains; at zero or below it is hidden.
            CooldownSlider.gameObject.SetActive(currentCooldown > 0);
            CooldownSlider.value = currentCooldown;
        }
    }
}
