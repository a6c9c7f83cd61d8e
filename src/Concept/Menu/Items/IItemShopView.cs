using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Items;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Items
{
    /// <summary>
    /// The consumable item shop screen.
    /// </summary>
    public interface IItemShopView : IView, IBean
    {
        void OpenOnEquipedSlot(int slotIndex);

        /// <summary>
        /// The items with the count the player holds of each, and the selected one's details.
        /// </summary>
        void RepaintShop(List<ItemConfig> items, int[] counts, int selectedIndex);
    }
}
