namespace Brarorix.Concept.Global.Goods
{
    /// <summary>
    /// A goods item whose current value is of type T.
    /// </summary>
    public interface IGoodsItem<T>
    {
        T GetItemValue();
        void SetItemValue(T value);
    }
}
