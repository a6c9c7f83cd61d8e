/*
 * Draws the item shop for its controller and passes every button click back to it. The controller
 * calls RepaintShop with the item list, the counts and the selected index, and the whole screen is
 * drawn again from those. Tiles come from the pool and are all returned before each redraw, so
 * only the current draw's tiles stay on screen. Opening from a loadout slot reads that slot's
 * consumable, opens the view and then asks the controller to select that item.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Menu.BackButton;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Items
{
	/// <summary>
	/// The item shop: a tile for each item with the count held, and the selected item's name,
	/// description, prices and its equip or use button.
	/// </summary>
	public class ItemShopView : BaseView, IItemShopView
	{
		[Inject]
		private IItemShopUIController controller;
		[Inject]
		private IGoodsManager goodsManager;
		[Inject]
		private IPoolManager poolManager;
		[Inject]
		private ILocalizationManager localizationManager;
		[Inject]
		private IBackButtonManager backButtonManager;
		[Inject]
		private ILoadoutView loadoutView;

		public RectTransform ItemsContent;
		public ItemShopUIItem ItemPrefab;
		public Image ItemImage;
		public Text ItemNameText;
		public Text DescriptionText;
		public Text CountText;
		public Text GoldPriceText;
		public Text GemPriceText;
		public Text InteractionButtonText;

		/// <summary>
		/// The tiles of the current draw; RepaintShop returns every one to the pool before taking
		/// new ones.
		/// </summary>
		private readonly List<ItemShopUIItem> itemTiles = new List<ItemShopUIItem>();

		public override IUIController GetCurrrentController()
		{
			return controller;
		}

		public override ViewType GetViewType()
		{
			return ViewType.Content;
		}

		public override void Open()
		{
			base.Open();
			// The back button from this screen leads to the loadout screen.
			backButtonManager.SetBackPanel(loadoutView);
		}

		/// <summary>
		/// Selects the consumable of that slot, if there is one.
		/// </summary>
		public void OpenOnEquipedSlot(int slotIndex)
		{
			// slotIndex must be in range of the equipped consumables list; an empty slot gives
			// null, and then no item is selected after opening.
			ItemConfig item = goodsManager.GetEquipedConsumables()[slotIndex];
			Open();
			if (item != null)
			{
				controller.SelectItem(item.ItemType);
			}
		}

		public void BuyForGoldClick()
		{
			// Gold passes false; BuyForGemClick passes true for gems.
			controller.Buy(false);
		}

		public void BuyForGemClick()
		{
			controller.Buy(true);
		}

		public void InteractionClick()
		{
			controller.InteractionClicked();
		}

		public void RepaintShop(List<ItemConfig> items, int[] counts, int selectedIndex)
		{
			// Returning and clearing first keeps tiles from earlier draws from piling up under
			// ItemsContent.
			itemTiles.ForEach(tile => poolManager.ReturnToPool(tile));
			itemTiles.Clear();
			for (int i = 0; i < items.Count; i++)
			{
				ItemShopUIItem tile = poolManager.GetFromPool(ItemPrefab);
				// With false the tile keeps its prefab layout instead of its world position.
				tile.transform.SetParent(ItemsContent, false);
				tile.transform.SetAsLastSibling();
				// A clicked tile calls controller.SelectItem with its item type; only the tile at
				// selectedIndex shows its mark, and counts needs an entry for each item.
				tile.Init(items[i], counts[i], i == selectedIndex, controller.SelectItem);
				itemTiles.Add(tile);
			}

			// items must not be empty, and selectedIndex must index both items and counts.
			ItemConfig selected = items[selectedIndex];
			ItemImage.sprite = selected.Icon;
			ItemNameText.text = localizationManager.Translate(selected.Name);
			DescriptionText.text = localizationManager.Translate(selected.Description);
			CountText.text = counts[selectedIndex].ToString();
			GoldPriceText.text = selected.GoldPrice.ToString();
			GemPriceText.text = selected.GemPrice.ToString();
			// Items used in game show the translated EQUIP key, all others USE.
			InteractionButtonText.text = localizationManager.Translate(selected.ItemUsageType == ItemUsageType.UseInGame ? "EQUIP" : "USE");
		}
	}
}
