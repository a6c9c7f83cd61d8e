using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Consumables in the player's two consumable slots, in slot order; None marks an empty slot.
    /// Persisted under the goods key of its type.
    /// </summary>
    public class EquipedUsableGoodsItem : IGoodsItem<GoodsType[]>, IGoodsBase
    {
        private GoodsType[] currentValue = DefaultValue();
        private IPreferenceManager preferenceManager;

        public GoodsType GetItemType()
        {
            return GoodsType.EquipedConsumables;
        }

        public GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventEquipeConsumables() { GoodsItem = this };
        }

        public void InitGoodsItem(InjectroContext injectroContext)
        {
            preferenceManager = injectroContext.GetBean<IPreferenceManager>();
            string key = KeysContainer.GoodsKeys[GetItemType()];
            SetItemValue(preferenceManager.LoadValue(key, DefaultValue()));
        }

        public void SaveGoodsItem()
        {
            // Needs InitGoodsItem first; until then preferenceManager is null.
            string key = KeysContainer.GoodsKeys[GetItemType()];
            preferenceManager.SaveValue(key, currentValue);
        }

        /// <summary>
        /// The held value itself, so changes made to it by the caller stay in the item.
        /// </summary>
        public GoodsType[] GetItemValue()
        {
            return currentValue;
        }

        /// <summary>
        /// Keeps a copy of the given value; null puts the default back.
        /// </summary>
        public void SetItemValue(GoodsType[] value)
        {
            currentValue = value == null ? DefaultValue() : (GoodsType[]) value.Clone();
        }

        private static GoodsType[] DefaultValue()
        {
            return new[] {GoodsType.None, GoodsType.None};
        }
    }
}
