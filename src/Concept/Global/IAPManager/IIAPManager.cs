using System;
using System.Collections.Generic;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// In-app purchases: the offers of each shop tab, buying an offer, and the bundles that become
    /// available when a mission completes.
    /// </summary>
    public interface IIAPManager : IBean
    {
        /// <summary>
        /// The callback receives the result once the store has answered.
        /// </summary>
        void Buy(string id, Action<IAPResultEvent> onResult);

        List<IAPInfo> GetInAppsOfType(IAPViewTab tab);

        /// <summary>
        /// The action runs each time a mission completes.
        /// </summary>
        void SetMissionCompliteAction(Action onMissionComplite);

        /// <summary>
        /// Bundles that became available and have not been offered yet.
        /// </summary>
        List<IAPInfo> GetNewAvailableRewards();

        void RemoveRewardFromNewList(IAPInfo iapInfo);
    }
}
