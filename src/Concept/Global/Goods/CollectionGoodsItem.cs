using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods
{
    /// <summary>
    /// Goods item holding a collection (slots, ids, levels), persisted under a per-type key. It keeps
    /// its own copy of what it is given; null puts the default back.
    /// </summary>
    public abstract class CollectionGoodsItem<T> : IGoodsItem<T>, IGoodsBase where T : class
    {
        private T currentValue;
        private IPreferenceManager preferenceManager;

        protected CollectionGoodsItem()
        {
            currentValue = DefaultValue();
        }

        public abstract GoodsType GetItemType();

        public abstract GoodsEventBase GetGoodsItemEvent();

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
        public T GetItemValue()
        {
            return currentValue;
        }

        public void SetItemValue(T value)
        {
            currentValue = value == null ? DefaultValue() : Copy(value);
        }

        protected abstract T DefaultValue();

        protected abstract T Copy(T value);
    }
}
