using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Loadout
{
    /// <summary>
    /// Logic of the loadout screen: selecting an equipped slot and swapping the two weapons or the two
    /// consumables.
    /// </summary>
    public interface ILoadoutUIController : IUIController, IBean
    {
        void ItemClicked(GoodsType itemType, int slotIndex);
        void WeaponSwitchClicked();
        void ItemSwitchClicked();
    }
}
