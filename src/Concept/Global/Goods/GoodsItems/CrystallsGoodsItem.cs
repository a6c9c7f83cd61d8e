namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Crystals, the premium currency, held between 0 and 999999999 with a default of 0.
    /// </summary>
    public class CrystallsGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue => 999999999;

        public override int MinValue => 0;

        public override int StandartValue => 0;

        public override GoodsType GetItemType()
        {
            return GoodsType.Crystalls;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventCrystalls() { GoodsItem = this };
        }
    }
}
