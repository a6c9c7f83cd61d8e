using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    /// <summary>
    /// The effect of one consumable goods type, used from the inventory's slots.
    /// </summary>
    public interface IUsableItem
    {
        GoodsType GetItemType();
        void InitItem(InjectroContext context);
        void UseItem();
    }
}
