/*
 * Fills the result pop-up from a MissionReward. LoseView derives from it and adds nothing.
 * ShowResult opens the view before it sets the texts, and Continue only closes it. No controller
 * is attached, so the pop-up only shows the values.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Result
{
    /// <summary>
    /// Pop-up with what the last round earned: the points for kills, head shots and multikills with
    /// their counts, the collected money, the mission's own reward and the total.
    /// </summary>
    public abstract class ResultView : BaseView
    {
        public Text KillPointsText;
        public Text KillCountText;
        public Text HeadShotsPointsText;
        public Text HeadShotsCountText;
        public Text MultikillPointsText;
        public Text MultikillCountText;
        public Text CollectedMoneyText;
        public Text MissionPointsText;
        public Text TotalText;

        public void ShowResult(MissionReward reward)
        {
            Open();
            KillPointsText.text = reward.KillPoints.ToString();
            KillCountText.text = reward.KillCount.ToString();
            HeadShotsPointsText.text = reward.HeadShotsPoints.ToString();
            HeadShotsCountText.text = reward.HeadShotsCount.ToString();
            MultikillPointsText.text = reward.MultikillPoints.ToString();
            MultikillCountText.text = reward.MultikillCount.ToString();
            CollectedMoneyText.text = reward.CollectedMoney.ToString();
            MissionPointsText.text = reward.MissionPoints.ToString();
            // The total adds the points and the money but not the counts: 100 kill, 20 head shot,
            // 30 multikill, 50 money and 200 mission points give 400.
            TotalText.text = reward.Total().ToString();
        }

        public void ContinueClick()
        {
            // Closing is all the pop-up does; nothing else is settled here.
            Close();
        }

        public override IUIController GetCurrrentController()
        {
            return null;
        }

        public override ViewType GetViewType()
        {
            return ViewType.PopUp;
        }
    }
}
