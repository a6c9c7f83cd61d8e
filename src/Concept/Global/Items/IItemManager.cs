using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Items
{
    /// <summary>
    /// Looks up item settings by goods type.
    /// </summary>
    public interface IItemManager : IBean
    {
        ItemConfig GetItemConfig(GoodsType goodType);
        void GetConsumableConfigs(ref List<ItemConfig> listToFill);
    }
}
