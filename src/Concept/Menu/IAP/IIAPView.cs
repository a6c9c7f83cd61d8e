using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.IAPManager;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.IAP
{
    /// <summary>
    /// The in-app purchase shop pop-up with the Credits, Gems and Packages tabs.
    /// </summary>
    public interface IIAPView : IView, IBean
    {
        void Open(IAPViewTab tab);
        void SetIAPs(IList<IAPInfo> inappList);
    }
}
