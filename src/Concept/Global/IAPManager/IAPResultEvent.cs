using System.Collections.Generic;

namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// Result of a purchase: whether it succeeded and the rewards it gave.
    /// </summary>
    public class IAPResultEvent
    {
        public bool Success;
        public List<IAPReward> RewardList = new List<IAPReward>();
    }
}
