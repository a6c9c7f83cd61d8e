/*
 * Singleton that handles the back action. Update calls BackButtonClicked on Escape, which Unity
 * also reports for the Android back button, unless a tutorial is showing. A click does nothing
 * while a popup is open. Otherwise it opens a one-shot panel registered through SetBackPanel, or
 * else returns to the home view. On the home view it hands over to the SDK object's exit routine.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Menu.Home;
using Brarorix.Concept.Menu.YesOrNoDialog;
using Brarorix.Concept.Round.UIPanel;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Tutorial;
using UnityEngine;

namespace Brarorix.Concept.Menu.BackButton
{
    [Singleton]
    public class BackButtonManager : MonoBehaviour, IBackButtonManager
    {
        [Inject]
        private IHomeView                           homeView;
        /// <summary>
        /// Not injected: set through SetBackPanel and cleared after one use.
        /// </summary>
        private IView                               backPanel;
        [Inject]
        private IPanelManager                       panelManager;
        [Inject]
        private IYesOrNoPopupView                   YesNoView;
        [Inject]
        private ILocalizationManager                localizationManager;
        [Inject]
        private IPreferenceManager                  preferenceManager;
        [Inject]
        private ITutorialManager                    tutorialManager;

        public void SetBackPanel(IView view)
        {
            backPanel = view;
        }

        public void BackButtonClicked()
        {
            if (panelManager.IsHaveOpenedPopup())
                return;

            if (backPanel != null)
            {
                backPanel.Open();
                // Cleared so the next press falls back to the home-view logic.
                backPanel = null;
            }
            else
            {
                // Compares references, so home counts as current only when the panel manager
                // returns that same instance.
                if (panelManager.GetCurrentOpenedContentView() != homeView)
                {
                    homeView.Open();
                }
                else
                {
                    Debug.Log("退出游戏");
                    // With GGInt "0" or "1" the exit call runs directly; any other value runs
                    // androidGGinit first.
                    if (MisatraSdkObject.GGInt == "0"|| MisatraSdkObject.GGInt == "1")
                    {
                        MisatraSdkObject.androidinitExit();
                    }
                    else
                    {
                        MisatraSdkObject.androidGGinit();
                        MisatraSdkObject.androidinitExit();
                    }
                }
            }
        }

        private void Quit()
        {
            preferenceManager.EmergencySave();
            Application.Quit();
        }
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && ! tutorialManager.IsTutorialShowing())
                BackButtonClicked();
        }
    }
}
