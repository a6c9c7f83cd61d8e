using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Items
{
    /// <summary>
    /// Logic of the item shop: selecting, buying and using or equipping consumables.
    /// </summary>
    public interface IItemShopUIController : IUIController, IBean
    {
        void SelectItem(GoodsType itemType);

        /// <summary>
        /// Buys one of the selected item for gems (Crystalls) when true, else for gold (Money).
        /// </summary>
        void Buy(bool forGems);

        void InteractionClicked();
    }
}
