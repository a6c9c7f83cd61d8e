/*
 * A day card in the reward grid. It sizes itself to its reward icons, adopts them as children and
 * styles its border, title, gradients and check mark by claim state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.DailyReward {
    public class DayRewardUIItem : MonoBehaviour {
        public LayoutElement CurrentLayoutElement;

        public List<Image> Gradients;

        public Image Title;

        public Image Border;

        public Text CurrentDayText;

        public Image AcceptedMark;

        public RectTransform RewardListPlace;

        public Sprite AcceptedBorder;
        public Color AcceptedTitleColor;
        public Sprite NotAcceptedBorder;
        public Color NotAcceptedTitleColor;
        public Sprite CurrentRewardBorder;

        public float RewardWidth;
        public float Spacing;

        public void SetItem(List<RewardUIInfo> rewardInfoInstancesList, bool isAccepted, int currentDay, bool isCurrentReward) {
            // The width is one RewardWidth per icon plus Spacing between icons. For example, 3
            // icons of 100 with spacing 10 give 320. With no icons the width is minus one Spacing.
            CurrentLayoutElement.preferredWidth = RewardWidth * rewardInfoInstancesList.Count + Spacing * (rewardInfoInstancesList.Count - 1);

            for(int i = 0; i < rewardInfoInstancesList.Count; i++) {
                rewardInfoInstancesList[i].transform.SetParent(RewardListPlace);
                rewardInfoInstancesList[i].transform.localScale = Vector3.one;
                // Scale and position are reset because SetParent keeps the world transform by
                // default.
                rewardInfoInstancesList[i].transform.localPosition = Vector3.zero;
            }

            Gradients.ForEach(item => item.enabled = isAccepted);
            Border.sprite = isAccepted ? AcceptedBorder : NotAcceptedBorder;
            Title.color = isAccepted ? AcceptedTitleColor : NotAcceptedTitleColor;
            AcceptedMark.enabled = isAccepted;
            CurrentDayText.text = currentDay.ToString();
            // The current-day border replaces whichever accepted or not-accepted border was set
            // above.
            if(isCurrentReward) {
                Border.sprite = CurrentRewardBorder;
            }
        }
    }
}
