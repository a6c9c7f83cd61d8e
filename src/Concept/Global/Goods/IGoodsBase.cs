using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods
{
    /// <summary>
    /// Common type of all goods items, whatever their value type, so they can be kept together.
    /// </summary>
    public interface IGoodsBase
    {
        GoodsType GetItemType();
        GoodsEventBase GetGoodsItemEvent();
        void InitGoodsItem(InjectroContext injectroContext);
        void SaveGoodsItem();
    }
}
