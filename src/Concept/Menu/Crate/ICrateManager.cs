using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Crate
{
    /// <summary>
    /// Opens crates: gives and shows the rewards of each slot of the crate.
    /// </summary>
    public interface ICrateManager : IBean
    {
        void OpenCrate(GoodsType crateType);
    }
}
