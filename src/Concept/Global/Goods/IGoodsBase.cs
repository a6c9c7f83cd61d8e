namespace Brarorix.Concept.Global.Goods
{
    /// <summary>
    /// Common type of all goods items, whatever their value type, so they can be kept together.
    /// </summary>
    public interface IGoodsBase
    {
    }
}
