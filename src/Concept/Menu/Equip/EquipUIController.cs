/*
 * Controller for the two-slot equip pop-up. A Display call records what is offered (a weapon id or
 * a consumable type) and which equip list it targets, then repaints both slots from the goods
 * manager's current equipment. A later slot click passes the recorded choice and slot index 0 or 1
 * to the goods manager, then closes the view. OnClose clears the recorded state, so a slot click
 * only works after a Display call in the same opening.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;
using System;
using UnityEngine;
using Brarorix.Concept.Menu.Equip;

namespace Brarorix.Concept.Menu.Equip
{
	[Singleton]
	public class EquipUIController : BaseUIController, IEquipUIController
	{
		[Inject]
		private IEquipView view;
		[Inject]
		private IGoodsManager goodsManager;

		/// <summary>
		/// -1 marks that no weapon is chosen; OnClose resets it to this value.
		/// </summary>
		private int currentWeaponId = -1;
		private GoodsType currentItemType;
		private GoodsType equipType;

		public override void OnClose()
		{
			base.OnClose();
			currentItemType = GoodsType.None;
			currentWeaponId = -1;
			equipType = GoodsType.None;
		}

		public void DisplayEquipWeaponOffer(int weaponId)
		{
			equipType = GoodsType.EquipedWeapons;
			currentWeaponId = weaponId;
			RepaintView(equipType);
		}

		public void DisplayEquipItemOffer(GoodsType itemType)
		{
			equipType = GoodsType.EquipedConsumables;
			currentItemType = itemType;
			RepaintView(equipType);
		}

		public void EquipInFirstSlotClicked()
		{
			ProceedEquip(equipType, 0);
		}

		public void EquipInSecondSlotClicked()
		{
			ProceedEquip(equipType, 1);
		}

		private void RepaintView(GoodsType type)
		{
			Sprite firstSprite = null;
			Sprite secondSprite = null;
			bool isWeapon = false;
			// Only the two equip types are handled; anything else, including None after OnClose,
			// throws.
			switch (type)
			{
				case GoodsType.EquipedWeapons:

					WeaponConfig[] equippedWeapons = goodsManager.GetEquippedWeapons();

					// Indexes 0 and 1 are read directly, so the goods manager must return at least
					// two entries; a null entry is an empty slot and leaves its sprite null.
					WeaponConfig firstWeapon = equippedWeapons[0];
					WeaponConfig secondWeapon = equippedWeapons[1];
					if (firstWeapon != null)
						firstSprite = firstWeapon.Sprite;
					if (secondWeapon != null)
						secondSprite = secondWeapon.Sprite;
					isWeapon = true;
					break;
				case GoodsType.EquipedConsumables:
				{
					ItemConfig[] equipedConsumables = goodsManager.GetEquipedConsumables();
					ItemConfig firstItem = equipedConsumables[0];
					ItemConfig secondItem = equipedConsumables[1];
					if (firstItem != null)
						firstSprite = firstItem.Icon;
					if (secondItem != null)
						secondSprite = secondItem.Icon;
					break;
				}
				default:
					throw new Exception($"Unhandled equip type '{type}'");
			}

			view.ReapaintFirstItem(firstSprite);
			view.RepaintSecondItem(secondSprite);
			// True selects the weapon description text and false the consumable one.
			view.ChangeDescriptionText(isWeapon);
		}

		private void ProceedEquip(GoodsType type, int slotIndex)
		{
			switch (type)
			{
				case GoodsType.EquipedWeapons:
					goodsManager.ChangeEquipedWeapons(currentWeaponId, slotIndex);
					break;
				case GoodsType.EquipedConsumables:
					goodsManager.ChangeEquipedConsumable(currentItemType, slotIndex);
					break;
				default:
					// Reached when a slot is clicked while equipType is None, for example after
					// OnClose.
					throw new Exception($"Unhandled equip type '{type}'");
			}

			view.Close();
		}
	}
}
