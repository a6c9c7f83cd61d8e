/*
 * Adrenalin count held between 0 and 99, starting at 0 when nothing is saved, and published as a
 * GoodsEventAdrenalins that refers to this item.
 */
namespace Brarorix.Concept.Global.Goods
{
    public class AdrenalinsGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue => 99;

        public override int MinValue => 0;

        public override int StandartValue => 0;

        public override GoodsType GetItemType()
        {
            return GoodsType.Adrenalin;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventAdrenalins() { GoodsItem = this };
        }
    }
}
