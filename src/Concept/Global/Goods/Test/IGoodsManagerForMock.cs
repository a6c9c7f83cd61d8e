using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Goods.Test
{
  /// <summary>
  /// The goods manager as the tests substitute it.
  /// </summary>
  public interface IGoodsManagerForMock : IGoodsManager, IBean
  {
  }
}
