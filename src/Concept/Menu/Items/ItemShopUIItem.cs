using System;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Items
{
	/// <summary>
	/// A tile of the item shop: the item's icon and the count held; a click selects the item.
	/// </summary>
	public class ItemShopUIItem : MonoBehaviour
	{
		public Image Icon;
		public Text CountText;
		public GameObject SelectedMark;

		private GoodsType itemType;
		private Action<GoodsType> onClick;

		public void Init(ItemConfig item, int count, bool isSelected, Action<GoodsType> click)
		{
			itemType = item.ItemType;
			onClick = click;
			Icon.sprite = item.Icon;
			CountText.text = count.ToString();
			SelectedMark.SetActive(isSelected);
		}

		public void ItemClick()
		{
			onClick(itemType);
		}
	}
}
