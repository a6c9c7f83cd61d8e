namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Money the player spends in the shops, held between 0 and 999999999 with a default of 0.
    /// </summary>
    public class MoneyGoodsItem : SimpleGoodsItem
    {
        public override int MaxValue => 999999999;

        public override int MinValue => 0;

        public override int StandartValue => 0;

        public override GoodsType GetItemType()
        {
            return GoodsType.Money;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventMoney() { GoodsItem = this };
        }
    }
}
