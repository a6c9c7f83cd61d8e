using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Items
{
    /// <summary>
    /// The consumable item shop screen.
    /// </summary>
    public interface IItemShopView : IView, IBean
    {
        void OpenOnEquipedSlot(int slotIndex);
    }
}
