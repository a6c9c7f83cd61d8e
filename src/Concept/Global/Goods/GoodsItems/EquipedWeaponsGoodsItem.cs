namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Ids of the weapons in the player's two weapon slots, in slot order; by default the first two
    /// weapons.
    /// </summary>
    public class EquipedWeaponsGoodsItem : CollectionGoodsItem<int[]>
    {
        public override GoodsType GetItemType()
        {
            return GoodsType.EquipedWeapons;
        }

        public override GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventEquipedWeapons() { GoodsItem = this };
        }

        protected override int[] DefaultValue()
        {
            return new[] {0, 1};
        }

        protected override int[] Copy(int[] value)
        {
            return (int[]) value.Clone();
        }
    }
}
