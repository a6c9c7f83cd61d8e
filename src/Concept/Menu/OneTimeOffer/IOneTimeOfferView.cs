using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.OneTimeOffer
{
  /// <summary>
  /// Pop-up that offers a weapon for gems at a one-time discount.
  /// </summary>
  public interface IOneTimeOfferView : IView, IBean
  {
    void OpenForWeapon(int weaponID);
  }
}
