/*
 * Screen showing four equipped slots (two weapons, then two consumables), a preview of the
 * selected slot with its name and power, an upgrade-or-buy button, and buttons to other screens
 * marked by "new" highlighters. Slot clicks go to the loadout controller, which calls back into
 * RepaintLoadoutItem and RepaintLoadoutItemPreview. The view tracks a single selected slot. When
 * nothing is selected, the first slot repainted with an item is clicked automatically, so a
 * preview appears as soon as the controller fills the slots. Closing turns off the highlighters,
 * empties and deselects every slot, resets the selection and stops the preview.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.ModelPreview;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.FeaturedWeapon;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.Items;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Upgrade;
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Brarorix.Concept.Menu.Loadout
{
    /// <summary>
    /// Вью для экрана лоадаута
    /// </summary>
    public class LoadoutView : BaseView, ILoadoutView
    {
        /// <summary>
        /// Serialized slot widgets; their order in equipmentButtons fixes the view indices 0 to 3.
        /// </summary>
        [Header("Equipment buttons")]
        [Space]
        public EquipmentButtonInfo WeaponSlot1;
        public EquipmentButtonInfo WeaponSlot2;
        public EquipmentButtonInfo ItemSlot1;
        public EquipmentButtonInfo ItemSlot2;

        [Header("Current item title")]
        [Space]
        public Text CurrentItemName;
        public GameObject Power;
        public Text PowerValue;

        [Header("Preview panel")]
        [Space]
        public RectTransform PreviewPanel; // Куда будем выводить модельку оружия

        [Header("Upgrade button")]
        [Space]
        public GameObject UpgradeOrShopButton; // Кнопка для улучшения или доступа к магазину итемов
        public Text UpgradeOrShopButtonText;

        /// <summary>
        /// Turned on by the Set...New methods and turned off only by ClearEverything.
        /// </summary>
        [Header("Bottom panel highlighters")]
        [Space]
        public GameObject ItemsNewhighlighter;
        public GameObject ArsenalNewhighlighter;
        public GameObject UpgradesNewhighlighter;
        public GameObject MissionsNewhighlighter;

        [Inject] private ILocalizationManager localizationManager;
        [Inject] private ILoadoutUIController loadoutUIController;
        [Inject] private IMissionsView missionsView;
        [Inject] private IItemShopView itemShopView;
        [Inject] private IUpgradeView upgradesView;
        [Inject] private IFeaturedWeaponView featuredWeaponView;
        [Inject] private IModelPreviewManager modelPreviewManager;
        [Inject] private IBackButtonManager backButtonManager;
        [Inject] private IHomeView homeView;

        /// <summary>
        /// Built in PostResolved. Indices 0 and 1 are weapons and 2 and 3 are consumables, a layout
        /// that SlotClick, UpgradeButtonClicked and UpdateSelectedSlotAfterSwitch all assume.
        /// </summary>
        private List<EquipmentButtonInfo> equipmentButtons;
        /// <summary>
        /// -1 means no slot is selected; ClearEverything returns it to -1.
        /// </summary>
        private int currentSelectedIndex = -1; // Текущий выбранный предмет

        public override void PostResolved()
        {
            base.PostResolved();
            // Must be built before ClearEverything runs, because that method iterates this list.
            equipmentButtons = new List<EquipmentButtonInfo>()
            {
                WeaponSlot1,
                WeaponSlot2,
                ItemSlot1,
                ItemSlot2,
            };
            for (int i = 0; i < equipmentButtons.Count; i++)
            {
                equipmentButtons[i].SetSelected(false);
            }

            ClearEverything();
        }

        public override void Open()
        {
            Debug.Log("装备界面");

            /* 请求插屏广告 */
            MisatraSdkObject.AllGGTimeChaPin();
            base.Open();
            // Pressing back from this screen returns to the home view.
            backButtonManager.SetBackPanel(homeView);
        }

        public override void Close()
        {
            ClearEverything();
            base.Close();
        }

        public override IUIController GetCurrrentController()
        {
            return loadoutUIController;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        /// <summary>
        /// Метод, вызванный при клике по одной из кнопке экипированных вещей
        /// </summary>
        public void SlotClick(int slotIndex)
        {
            SetSelectedSlot(slotIndex);
            // The slot is selected before the controller call. If the slot is empty, it stays
            // selected even though the controller opens a shop instead of a preview.
            switch (slotIndex)
            {
                // Если нажатие произошло по оружию, то нужно будет выводить оружие
                case 0:
                case 1:                    
                    loadoutUIController.ItemClicked(GoodsType.EquipedWeapons, slotIndex);
                    UpgradeOrShopButtonText.text = localizationManager.Translate("UPGRADE");
                    break;
                // Если нажатие прошло по итему, то выводим инфо об итеме
                case 2:
                case 3:                    
                    // Consumable view slots 2 and 3 are passed to the controller as 0 and 1.
                    loadoutUIController.ItemClicked(GoodsType.EquipedConsumables, slotIndex - 2);
                    UpgradeOrShopButtonText.text = localizationManager.Translate("BUY");
                    break;
            }
        }

        /// <summary>
        /// 交换已装备的武器
        /// </summary>
        public void SwitchWeaponsClick()
        {
            loadoutUIController.WeaponSwitchClicked();
            // The selection is moved after the swap so that it keeps following the same item.
            UpdateSelectedSlotAfterSwitch(true);
        }

        /// <summary>
        /// 交换已装备的物品
        /// </summary>
        public void SwitchItemsClick()
        {
            loadoutUIController.ItemSwitchClicked();
            UpdateSelectedSlotAfterSwitch(false);
        }

        /// <summary>
        /// Клик по кнопке апгрейда или покупки итемов
        /// </summary>
        public void UpgradeButtonClicked()
        {
            // With nothing selected the button has no target.
            if (currentSelectedIndex < 0)
            {
                return;
            }
            if (currentSelectedIndex <= 1)
            {
                upgradesView.OpenOnEquipedSlot(currentSelectedIndex);
            }
            else
            {
                // View slots 2 and 3 map to equipped consumable slots 0 and 1.
                itemShopView.OpenOnEquipedSlot(currentSelectedIndex - 2);
            }
        }

        #region Методы экрана презентации (вызываются из Controller)

        /// <summary>
        /// Обновление данных в слоте с экипированными вещами
        /// </summary>
        /// <param name="slotIndex">индекс слота</param>
        /// <param name="isEmpty">пустой ли слот</param>
        /// <param name="icon">иконка</param>
        /// <param name="itemName">Имя вещи</param>
        /// <param name="count">важно для итемов количество досутпных</param>
        public void RepaintLoadoutItem(int slotIndex, bool isEmpty, Sprite icon, string itemName, int count)
        {
            var button = equipmentButtons[slotIndex];
            // An empty slot keeps any selection it already had and never triggers the automatic
            // selection below.
            if (isEmpty)
            {
                button.SetEmpty();
                return;
            }
            var name = localizationManager.Translate(itemName);
            button.SetItem(icon, name, count);
            // ClearEverything resets the index to -1 on close, so after reopening, the first
            // filled slot to be repainted becomes the selected one.
            if (currentSelectedIndex == -1)
            {
                // Если ни один предмет еще не выбран, то выбираем текущую вещь на клик по ней
                SlotClick(slotIndex);
            }
        }

        /// <summary>
        /// 包装并显示给定的武器预览
        /// </summary>
        /// <param name="modelPreview">武器预览</param>
        /// <param name="itemName">物品名称</param>
        /// <param name="power">传递-1以隐藏功率值</param>
        public void RepaintLoadoutItemPreview(GameObject modelPreview, string itemName, int power)
        {
            CurrentItemName.text = localizationManager.Translate(itemName);
            // A power of -1 hides both the label and the value; the text is still written, so the
            // hidden value holds "-1".
            Power.SetActive(power != -1);
            PowerValue.gameObject.SetActive(power != -1);
            PowerValue.text = power.ToString();
            // The model is shown inside PreviewPanel through the shared model preview manager;
            // StopShowModelPreview and ClearEverything end the preview.
            modelPreviewManager.StartShow(modelPreview, PreviewPanel);
        }

        public void SetItemsNew()
        {
            ItemsNewhighlighter.SetActive(true);
        }

        public void SetArsenalNew()
        {
            ArsenalNewhighlighter.SetActive(true);
        }

        public void SetUpgradesNew()
        {
            UpgradesNewhighlighter.SetActive(true);
        }

        public void SetMissionsNew()
        {
            MissionsNewhighlighter.SetActive(true);
        }

        /// <summary>
        /// Остановить показ текущего оружия на сцене
        /// </summary>
        public void StopShowModelPreview()
        {
            modelPreviewManager.StopShow();
        }

        public void ItemsButtonClicked()
        {
            itemShopView.Open();
        }

        public void ArsenalButtonClicked()
        {
            featuredWeaponView.Open();
        }

        public void UpgradesButtonClicked()
        {
            upgradesView.Open();
        }

        public void MissionsButtonClicked()
        {
            missionsView.Open();
        }

        #endregion

        #region Приватные методы

        /// <summary>
        /// Выделяем и сохраняем выделение для current кнопки с оружием\итемом
        /// </summary>
        private void SetSelectedSlot(int index)
        {
            if (currentSelectedIndex != -1)
            {
                equipmentButtons[currentSelectedIndex].SetSelected(false);
            }

            equipmentButtons[index].SetSelected(true);

            currentSelectedIndex = index;
            // Whether the upgrade button is visible is decided per slot by that slot's
            // NeedUpgradeButton flag.
            UpgradeOrShopButton.SetActive(equipmentButtons[index].NeedUpgradeButton);
        }

        /// <summary>
        /// Корректируем выбранную кнопку после обмена вещей
        /// </summary>
        /// <param name="switchWeapon">Произошел ли обмен вещей в команде с оружием</param>
        private void UpdateSelectedSlotAfterSwitch(bool switchWeapon)
        {
            // Returns when nothing is selected or when the selected slot belongs to the pair that
            // was not swapped; && binds tighter than ||.
            if (currentSelectedIndex == -1 || switchWeapon && currentSelectedIndex > 1 || !switchWeapon && currentSelectedIndex < 2)
            {
                return;
            }
            var index = 0;
            switch (currentSelectedIndex)
            {
                // Each slot maps to its partner, 0↔1 and 2↔3. For example, after a weapon swap a
                // selection on slot 0 moves to slot 1, where its item now sits.
                case 0:
                    index = 1;
                    break;
                case 1:
                    index = 0;
                    break;
                case 2:
                    index = 3;
                    break;
                case 3:
                    index = 2;
                    break;
            }
            SlotClick(index);
        }

        private void ClearEverything()
        {
            ItemsNewhighlighter.SetActive(false);
            ArsenalNewhighlighter.SetActive(false);
            UpgradesNewhighlighter.SetActive(false);
            MissionsNewhighlighter.SetActive(false);
            equipmentButtons.ForEach(item => item.SetEmpty());
            equipmentButtons.ForEach(item => item.SetSelected(false));
            // With the index at -1, the next repaint selects the first filled slot again.
            currentSelectedIndex = -1;
            modelPreviewManager.StopShow();
        }

        #endregion
    }

    /// <summary>
    /// 用于装备面板上的独特物品的UI结构
    /// </summary>
    [Serializable]
    public class EquipmentButtonInfo
    {
        public Button ButtonComponent;
        /// <summary>
        /// FilledPanel and EmptyPanel are toggled as a pair, so exactly one of them is active after
        /// SetEmpty or SetItem.
        /// </summary>
        public RectTransform FilledPanel;
        public RectTransform EmptyPanel;

        public Image BackgroundImage;
        public Image SelectedMarkImage;
        public Image ItemImage;
        public Text ItemName;
        public Text ItemCount;

        public Sprite SelectedBackground;
        public Sprite DeselectedBackground;

        public Color SelectedTextColor;
        public Color DeselectedTextColor;

        /// <summary>
        /// Read by LoadoutView.SetSelectedSlot to show or hide the upgrade-or-shop button.
        /// </summary>
        public bool NeedUpgradeButton;

        public void SetEmpty()
        {
            FilledPanel.gameObject.SetActive(false);
            EmptyPanel.gameObject.SetActive(true);
        }

        public void SetItem(Sprite sprite, string name, int itemCount = -1)
        {
            ItemImage.sprite = sprite;
            ItemName.text = name;
            FilledPanel.gameObject.SetActive(true);
            EmptyPanel.gameObject.SetActive(false);
            // A negative count, such as the -1 passed for weapons, leaves the count text blank.
            ItemCount.text = itemCount < 0 ? string.Empty : itemCount.ToString();
           
        }

        public void SetSelected(bool isSelected)
        {
            SelectedMarkImage.gameObject.SetActive(isSelected);
            // Selection swaps the background sprite and recolours both the name and the count
            // text; the mark image is shown only while selected.
            BackgroundImage.sprite = !isSelected ? DeselectedBackground : SelectedBackground;
            ItemCount.color = !isSelected ? DeselectedTextColor : SelectedTextColor;
            ItemName.color = !isSelected ? DeselectedTextColor : SelectedTextColor;
        }
    }
}
