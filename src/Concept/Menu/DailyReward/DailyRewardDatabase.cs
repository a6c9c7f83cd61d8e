/*
 * ScriptableObject holding a daily reward schedule: a separate first week and a list of further
 * weeks, each week a list of days, and each day a list of goods with count and id.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.Goods;
using UnityEngine;

namespace Brarorix.Concept.Menu.DailyReward
{
    public class DailyRewardDatabase:ScriptableObject
    {
        public Week FirstWeek;
        public List<Week> WeekList;
    }

    [System.Serializable]
    public class Week
    {
        public List<DayReward> DayList;
    }

    [System.Serializable]
    public class DayReward
    {
        public List<SingleReward> Rewards;
    }

    [System.Serializable]
    public class SingleReward
    {
        public GoodsType GoodType;
        public int       Count;
        public int       Id;
    }
}
