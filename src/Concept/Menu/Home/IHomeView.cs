using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Home
{
    /// <summary>
    /// The home screen of the menu, where the back action ends up.
    /// </summary>
    public interface IHomeView : IView, IBean
    {
    }
}
