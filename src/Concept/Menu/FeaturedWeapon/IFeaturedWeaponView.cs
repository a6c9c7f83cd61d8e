using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.FeaturedWeapon
{
    /// <summary>
    /// The arsenal screen that shows the discounted featured weapon.
    /// </summary>
    public interface IFeaturedWeaponView : IView, IBean
    {
    }
}
