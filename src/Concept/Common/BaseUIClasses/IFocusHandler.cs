namespace Brarorix.Concept.Common.BaseUIClasses
{
    /// <summary>
    /// A component under a view that wants to hear when that view gains or loses focus.
    /// </summary>
    public interface IFocusHandler
    {
        void OnFocus();
        void OnFocusLost();
    }
}
