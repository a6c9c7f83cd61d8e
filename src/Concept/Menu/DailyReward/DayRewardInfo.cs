using System.Collections.Generic;

namespace Brarorix.Concept.Menu.DailyReward {
    /// <summary>
    /// What the daily reward pop-up shows for one day of the week: its rewards and whether they were
    /// already claimed.
    /// </summary>
    public class DayRewardInfo {
        public bool IsAccepted;
        public List<RewardInfo> Rewards;
    }
}
