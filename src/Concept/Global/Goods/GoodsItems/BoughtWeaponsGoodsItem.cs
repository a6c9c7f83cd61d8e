using System.Collections.Generic;

namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Ids of the weapons the player owns; by default the first two weapons.
    /// </summary>
    public class BoughtWeaponsGoodsItem : CollectionGoodsItem<List<int>>
    {
        public override GoodsType GetItemType()
        {
            return GoodsType.BoughtWeapons;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventBoughtWeapons() { GoodsItem = this };
        }

        protected override List<int> DefaultValue()
        {
            return new List<int> {0, 1};
        }

        protected override List<int> Copy(List<int> value)
        {
            return new List<int>(value);
        }
    }
}
