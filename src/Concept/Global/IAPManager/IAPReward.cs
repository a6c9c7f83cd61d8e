using System;
using Brarorix.Concept.Global.Goods;

namespace Brarorix.Concept.Global.IAPManager
{
    /// <summary>
    /// One reward of a purchase or a reward ad: goods of a type, with their count, or the weapon id for
    /// weapons.
    /// </summary>
    [Serializable]
    public class IAPReward
    {
        public GoodsType RewardType;
        public int RewardCountOrId;
    }
}
