using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.UIPanel
{
    /// <summary>
    /// Keeps track of the open content view, toolbar and pop-ups and decides which of them has
    /// focus.
    /// </summary>
    public interface IPanelManager : IBean
    {
        void OpenPanel(IView view);
        void ClosePanel(IView view);
        IView GetCurrentOpenedContentView();
        bool IsHaveOpenedPopup();
    }
}
