/*
 * Base for goods whose value is one integer, kept between a per-type minimum and maximum and
 * stored through IPreferenceManager under the key KeysContainer maps to the item type.
 * InitGoodsItem must run before SaveGoodsItem, because it fetches the preference manager and then
 * loads the stored value, or StandartValue if none is stored.
 */
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Goods
{
    public abstract class SimpleGoodsItem : IGoodsItem<int>, IGoodsBase
    {
        public abstract int MaxValue { get; }

        public abstract int MinValue { get; }

        public abstract int StandartValue { get; }

        public abstract GoodsType GetItemType();

        public abstract GoodsEventBase GetGoodsItemEvent();

        protected int CurrentValue;
        private InjectroContext context;
        private IPreferenceManager preferenceManager;

        public void InitGoodsItem(InjectroContext injectroContext)
        {
            context = injectroContext;
            preferenceManager = context.GetBean<IPreferenceManager>();
            string key = KeysContainer.GoodsKeys[GetItemType()];
            // The loaded value goes through SetItemValue, so a stored value outside the range is
            // clamped.
            int newValue = preferenceManager.LoadValue(key, StandartValue);
            SetItemValue(newValue);
        }

        public void SaveGoodsItem()
        {
            string key = KeysContainer.GoodsKeys[GetItemType()];
            preferenceManager.SaveValue(key, CurrentValue);
        }

        public int GetItemValue()
        {
            return CurrentValue;
        }

        public void SetItemValue(int value)
        {
            // Setting works as a relative change so it shares the clamp: with a maximum of 99,
            // setting 150 from 10 adds 140 and ends at 99.
            ChangeItemValue(value - CurrentValue);
        }

        public void ChangeItemValue(int amount)
        {
            CurrentValue += amount;
            CurrentValue = Mathf.Clamp(CurrentValue, MinValue, MaxValue);
        }
    }
}
