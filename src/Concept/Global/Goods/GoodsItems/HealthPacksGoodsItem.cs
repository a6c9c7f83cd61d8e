namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Health pack count, held between 0 and 99 with a default of 0.
    /// </summary>
    public class HealthPacksGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue => 99;

        public override int MinValue => 0;

        public override int StandartValue => 0;

        public override GoodsType GetItemType()
        {
            return GoodsType.HealthPacks;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventHealthPacks() { GoodsItem = this };
        }
    }
}
