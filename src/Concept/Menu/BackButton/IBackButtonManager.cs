using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.BackButton
{
    /// <summary>
    /// Handles the back action of the menu: it opens the stored back panel once, else goes home, else
    /// exits.
    /// </summary>
    public interface IBackButtonManager : IBean
    {
        void SetBackPanel(IView view);
        void BackButtonClicked();
    }
}
