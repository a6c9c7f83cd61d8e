using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Ids of the weapons in the player's two weapon slots, in slot order; by default the first two weapons.
    /// Persisted under the goods key of its type.
    /// </summary>
    public class EquipedWeaponsGoodsItem : IGoodsItem<int[]>, IGoodsBase
    {
        private int[] currentValue = DefaultValue();
        private IPreferenceManager preferenceManager;

        public GoodsType GetItemType()
        {
            return GoodsType.EquipedWeapons;
        }

        public GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventEquipedWeapons() { GoodsItem = this };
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
        public int[] GetItemValue()
        {
            return currentValue;
        }

        /// <summary>
        /// Keeps a copy of the given value; null puts the default back.
        /// </summary>
        public void SetItemValue(int[] value)
        {
            currentValue = value == null ? DefaultValue() : (int[]) value.Clone();
        }

        private static int[] DefaultValue()
        {
            return new[] {0, 1};
        }
    }
}
