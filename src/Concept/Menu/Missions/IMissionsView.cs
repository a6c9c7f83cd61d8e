using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Missions
{
    /// <summary>
    /// The missions map screen.
    /// </summary>
    public interface IMissionsView : IView, IBean
    {
    }
}
