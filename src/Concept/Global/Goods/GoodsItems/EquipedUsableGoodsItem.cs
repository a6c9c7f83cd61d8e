namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Consumables in the player's two consumable slots, in slot order; None marks an empty slot.
    /// </summary>
    public class EquipedUsableGoodsItem : CollectionGoodsItem<GoodsType[]>
    {
        public override GoodsType GetItemType()
        {
            return GoodsType.EquipedConsumables;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventEquipeConsumables() { GoodsItem = this };
        }

        protected override GoodsType[] DefaultValue()
        {
            return new[] {GoodsType.None, GoodsType.None};
        }

        protected override GoodsType[] Copy(GoodsType[] value)
        {
            return (GoodsType[]) value.Clone();
        }
    }
}
