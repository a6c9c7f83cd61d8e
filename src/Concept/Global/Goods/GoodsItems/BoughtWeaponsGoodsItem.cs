using System.Collections.Generic;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Ids of the weapons the player owns; by default the first two weapons.
    /// Persisted under the goods key of its type.
    /// </summary>
    public class BoughtWeaponsGoodsItem : IGoodsItem<List<int>>, IGoodsBase
    {
        private List<int> currentValue = DefaultValue();
        private IPreferenceManager preferenceManager;

        public GoodsType GetItemType()
        {
            return GoodsType.BoughtWeapons;
        }

        public GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventBoughtWeapons() { GoodsItem = this };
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
        public List<int> GetItemValue()
        {
            return currentValue;
        }

        /// <summary>
        /// Keeps a copy of the given value; null puts the default back.
        /// </summary>
        public void SetItemValue(List<int> value)
        {
            currentValue = value == null ? DefaultValue() : new List<int>(value);
        }

        private static List<int> DefaultValue()
        {
            return new List<int> {0, 1};
        }
    }
}
