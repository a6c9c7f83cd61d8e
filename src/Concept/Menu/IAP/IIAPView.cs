using System;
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
        void SetTimer(string id, TimeSpan time);
        void SetAdsItem(IAPViewTab vewTab, Action<IAPViewTab, List<IAPReward>> onClick);
        void SetAdsTimer(IAPViewTab vewTab, TimeSpan time);
        void SetAdsReady(IAPViewTab viewTab, bool isReady);
        void SetSelectedTab(IAPViewTab vewTab);
    }
}
