using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Equip
{
	/// <summary>
	/// Logic of the equip pop-up: holds the offered weapon or consumable until a slot is chosen.
	/// </summary>
	public interface IEquipUIController : IUIController, IBean
	{
		void DisplayEquipWeaponOffer(int weaponId);
		void DisplayEquipItemOffer(GoodsType itemType);
		void EquipInFirstSlotClicked();
		void EquipInSecondSlotClicked();
	}
}
