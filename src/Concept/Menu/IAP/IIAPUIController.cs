using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.IAP
{
    /// <summary>
    /// Logic of the shop pop-up: switching tabs, buying an offer by id and watching a reward ad.
    /// </summary>
    public interface IIAPUIController : IUIController, IBean
    {
        void CreditsButtonClicked();
        void GemsButtonClicked();
        void PackagesButtonClicked();
        void IAPWithIdClicked(string id);
        void AdsClicked(IAPViewTab tab, List<IAPReward> rewards);
    }
}
