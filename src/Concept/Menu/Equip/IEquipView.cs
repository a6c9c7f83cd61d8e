using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Equip
{
	/// <summary>
	/// Pop-up that offers to equip a weapon or a consumable into one of the two slots.
	/// </summary>
	public interface IEquipView : IView, IBean
	{
		void OpenWeaponEquipOffer(int weaponID);
		void OpenItemEquipOffer(GoodsType itemType);
		void ReapaintFirstItem(Sprite sprite);
		void RepaintSecondItem(Sprite sprite);
		void ChangeDescriptionText(bool isWeapon);
	}
}
