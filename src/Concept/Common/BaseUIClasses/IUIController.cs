namespace Brarorix.Concept.Common.BaseUIClasses
{
    /// <summary>
    /// Logic side of a view: told when its view opens, closes, gains focus and loses focus.
    /// </summary>
    public interface IUIController
    {
        void OnOpen();
        void OnClose();
        void OnFocus();
        void OnFocusLost();
    }
}
