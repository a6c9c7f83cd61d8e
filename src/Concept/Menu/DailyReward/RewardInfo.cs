using UnityEngine;

namespace Brarorix.Concept.Menu.DailyReward {
    /// <summary>
    /// One reward as a day card shows it: its picture and the amount.
    /// </summary>
    public class RewardInfo {
        public int Count;
        public Sprite Image;
    }
}
