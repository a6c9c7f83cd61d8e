using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Menu.DailyReward;
using Brarorix.Concept.Menu.Loadout;
using Brarorix.Concept.Menu.Options;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Home
{
    /// <summary>
    /// The home screen, open once the menu is resolved: play goes to the loadout, and the daily
    /// reward and options buttons open their screens. The daily reward button is marked while a
    /// reward can be claimed.
    /// </summary>
    public class HomeView : BaseView, IHomeView
    {
        public GameObject DailyRewardHighlighter;

        [Inject]
        private ILoadoutView loadoutView;
        [Inject]
        private IDailyRewardView dailyRewardView;
        [Inject]
        private IDailyRewardManager dailyRewardManager;
        [Inject]
        private IOptionsView optionsView;

        public override void PostResolved()
        {
            base.PostResolved();
            Open();
        }

        public override IUIController GetCurrrentController()
        {
            return null;
        }

        public override ViewType GetViewType()
        {
            return ViewType.Content;
        }

        /// <summary>
        /// Focus comes back here when a claimed daily reward pop-up closes, so the mark is redrawn.
        /// </summary>
        public override void OnFocus()
        {
            base.OnFocus();
            DailyRewardHighlighter.SetActive(dailyRewardManager.RewardAvalible());
        }

        public void PlayClick()
        {
            loadoutView.Open();
        }

        public void DailyRewardClick()
        {
            dailyRewardView.Open();
        }

        public void OptionsClick()
        {
            optionsView.Open();
        }
    }
}
