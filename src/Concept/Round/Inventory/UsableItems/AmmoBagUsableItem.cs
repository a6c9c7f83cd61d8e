/*
 * Gives the ammo bag its effect: each use hands a fixed AmmoAmount to the inventory manager, which
 * adds it to the weapon in hand.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    /// <summary>
    /// Adds carried ammo to the weapon in hand.
    /// </summary>
    public class AmmoBagUsableItem : BaseUsableItem
    {
        public int AmmoAmount = 100;

        private IInventoryManager inventoryManager;

        public override GoodsType GetItemType()
        {
            return GoodsType.AmmoBag;
        }

        public override void InitItem(InjectroContext context)
        {
            base.InitItem(context);
            // UseItem depends on InitItem having run first, since the inventory manager is fetched
            // only here.
            inventoryManager = context.GetBean<IInventoryManager>();
        }

        public override void UseItem()
        {
            inventoryManager.AddAmmo(AmmoAmount);
        }
    }
}
