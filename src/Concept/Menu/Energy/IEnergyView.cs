using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Energy
{
    /// <summary>
    /// Pop-up for refilling energy.
    /// </summary>
    public interface IEnergyView : IView, IBean
    {
    }
}
