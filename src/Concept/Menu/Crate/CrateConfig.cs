/*
 * Holds, per crate type, the reward slots per opening, a curve from open count to top-reward
 * chance, and two reward pools.
 */
using System;
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Menu.Crate
{
    [Serializable]
    public class CrateConfig
    {
        public GoodsType     CrateType;
        public int           RewardSlotCount;
        public AnimationCurve TopRewardChanceCurve;
        public CrateReward[] SimpleRewards;
        public CrateReward[] TopRewards;
    }

    [Serializable]
    public class CrateReward
    {
        public GoodsType GoodsType;
        public int       CountOrID;
        /// <summary>
        /// A relative weight: CrateManager draws against the pool's sum, so the weights need not
        /// add up to 1.
        /// </summary>
        [Range(0f,1f)]
        public float     ProcentChance;
    }
}
