using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Menu.Crate;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.Equip;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Items
{
	/// <summary>
	/// Logic of the item shop: one item at a time is selected; it is bought for gold or gems, and
	/// an item for the round is offered for an equip slot, while one for the menu is used at once:
	/// a battery gives energy, a crate is opened.
	/// </summary>
	[Singleton]
	public class ItemShopUIController : BaseUIController, IItemShopUIController
	{
		[Inject]
		private IItemShopView view;
		[Inject]
		private IItemManager itemManager;
		[Inject]
		private IGoodsManager goodsManager;
		[Inject]
		private IEquipView equipView;
		[Inject]
		private IEnergyManager energyManager;
		[Inject]
		private ICrateManager crateManager;
		[Inject]
		private IYesOrNoPopupView yesOrNoPopupView;

		private List<ItemConfig> items;
		private ItemConfig selectedItem;

		/// <summary>
		/// The first item is selected.
		/// </summary>
		public override void OnOpen()
		{
			base.OnOpen();
			items = new List<ItemConfig>();
			itemManager.GetConsumableConfigs(ref items);
			selectedItem = items[0];
			Repaint();
		}

		/// <summary>
		/// The counts change under the equip and reward pop-ups.
		/// </summary>
		public override void OnFocus()
		{
			base.OnFocus();
			if (items != null)
			{
				Repaint();
			}
		}

		public void SelectItem(GoodsType itemType)
		{
			selectedItem = items.First(item => item.ItemType == itemType);
			Repaint();
		}

		public void Buy(bool forGems)
		{
			GoodsType currency = forGems ? GoodsType.Crystalls : GoodsType.Money;
			int price = forGems ? selectedItem.GemPrice : selectedItem.GoldPrice;
			if (goodsManager.GetGoodsValue<int>(currency) < price)
			{
				yesOrNoPopupView.OpenNotEnoghCurrencyPopup(forGems);
				return;
			}

			goodsManager.ChangeGoodsValue(currency, -price);
			goodsManager.ChangeGoodsValue(selectedItem.ItemType, 1);
			Repaint();
		}

		public void InteractionClicked()
		{
			switch (selectedItem.ItemUsageType)
			{
				case ItemUsageType.UseInGame:
					equipView.OpenItemEquipOffer(selectedItem.ItemType);
					break;
				case ItemUsageType.UseInMenu:
					UseItem(selectedItem.ItemType);
					break;
			}
		}

		/// <summary>
		/// One of the items held is spent.
		/// </summary>
		private void UseItem(GoodsType itemType)
		{
			if (goodsManager.GetGoodsValue<int>(itemType) <= 0)
			{
				return;
			}

			goodsManager.ChangeGoodsValue(itemType, -1);
			switch (itemType)
			{
				case GoodsType.SmallBattery:
					energyManager.ChangeEnergy(1);
					break;
				case GoodsType.BigBattery:
					energyManager.RestoreEnergy();
					break;
				default:
					crateManager.OpenCrate(itemType);
					break;
			}

			Repaint();
		}

		private void Repaint()
		{
			int[] counts = items.Select(item => goodsManager.GetGoodsValue<int>(item.ItemType)).ToArray();
			view.RepaintShop(items, counts, items.IndexOf(selectedItem));
		}
	}
}
