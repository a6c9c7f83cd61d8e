/*
 * A single reward icon that shows the sprite and count from a RewardInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.DailyReward {
    public class RewardUIInfo : MonoBehaviour {
        public Image ItemImage;
        public Text ItemCount;

        public void SetReward(RewardInfo rewardInfo) {
            ItemImage.sprite = rewardInfo.Image;
            ItemCount.text = rewardInfo.Count.ToString();
        }
    }
}
