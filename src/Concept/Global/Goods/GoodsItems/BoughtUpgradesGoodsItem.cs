using System.Collections.Generic;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods.GoodsItems
{
    /// <summary>
    /// Bought upgrade levels per weapon id, one level per upgrade slot; empty by default.
    /// Persisted under the goods key of its type.
    /// </summary>
    public class BoughtUpgradesGoodsItem : IGoodsItem<Dictionary<int, int[]>>, IGoodsBase
    {
        private Dictionary<int, int[]> currentValue = DefaultValue();
        private IPreferenceManager preferenceManager;

        public GoodsType GetItemType()
        {
            return GoodsType.BoughtUpgrades;
        }

        public GoodsEventBase GetGoodsItemEvent()
        {
            return new GoodsEventBoughtUpgrades() { GoodsItem = this };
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
        public Dictionary<int, int[]> GetItemValue()
        {
            return currentValue;
        }

        /// <summary>
        /// Keeps a copy of the given value; null puts the default back.
        /// </summary>
        public void SetItemValue(Dictionary<int, int[]> value)
        {
            currentValue = value == null ? DefaultValue() : CopyUpgrades(value);
        }

        private static Dictionary<int, int[]> DefaultValue()
        {
            return new Dictionary<int, int[]>();
        }

        private static Dictionary<int, int[]> CopyUpgrades(Dictionary<int, int[]> source)
        {
            var copy = new Dictionary<int, int[]>();
            foreach (var pair in source)
            {
                copy.Add(pair.Key, pair.Value == null ? null : (int[]) pair.Value.Clone());
            }

            return copy;
        }
    }
}
