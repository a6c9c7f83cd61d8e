using Brarorix.Concept.Common.BaseUIClasses;

namespace Brarorix.Concept.Menu.LimitedOffer
{
    /// <summary>
    /// Pop-up that offers a newly available purchase bundle until it expires.
    /// </summary>
    public interface ILimitedOfferView : IView
    {
    }
}
