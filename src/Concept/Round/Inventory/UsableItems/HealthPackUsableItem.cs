/*
 * Gives the health pack its effect: each use heals the player by HealAmount through the player
 * manager at once, with no animation and nothing lasting.
 */
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    /// <summary>
    /// Heals the player at once.
    /// </summary>
    public class HealthPackUsableItem : BaseUsableItem
    {
        public float HealAmount = 50f;

        public override GoodsType GetItemType()
        {
            return GoodsType.HealthPacks;
        }

        public override void UseItem()
        {
            PlayerManager.HealPlayer(HealAmount);
        }
    }
}
