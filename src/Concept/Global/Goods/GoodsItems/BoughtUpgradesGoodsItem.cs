/*
 * Stores a map from weapon id to an array of upgrade levels, one level per upgrade slot.
 * DefaultValue gives an empty map, and Copy copies it deeply, so the item never shares arrays with
 * the caller.
 */
using System.Collections.Generic;

namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Bought upgrade levels per weapon id, one level per upgrade slot; empty by default.
    /// </summary>
    public class BoughtUpgradesGoodsItem : CollectionGoodsItem<Dictionary<int, int[]>>
    {
        public override GoodsType GetItemType()
        {
            return GoodsType.BoughtUpgrades;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventBoughtUpgrades() { GoodsItem = this };
        }

        protected override Dictionary<int, int[]> DefaultValue()
        {
            return new Dictionary<int, int[]>();
        }

        protected override Dictionary<int, int[]> Copy(Dictionary<int, int[]> value)
        {
            var copy = new Dictionary<int, int[]>();
            foreach (var pair in value)
            {
                // Each array is cloned as well as the map, so arrays the caller edits after
                // SetItemValue do not change the stored value; null arrays stay null.
                copy.Add(pair.Key, pair.Value == null ? null : (int[]) pair.Value.Clone());
            }

            return copy;
        }
    }
}
