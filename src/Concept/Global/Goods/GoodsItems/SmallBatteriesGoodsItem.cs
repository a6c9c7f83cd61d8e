namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Small battery count, held between 0 and 99 with a default of 0.
    /// </summary>
    public class SmallBatteriesGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue => 99;

        public override int MinValue => 0;

        public override int StandartValue => 0;

        public override GoodsType GetItemType()
        {
            return GoodsType.SmallBattery;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventSmallBatteries() { GoodsItem = this };
        }
    }
}
