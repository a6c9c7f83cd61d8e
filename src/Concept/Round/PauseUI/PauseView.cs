/*
 * Pause screen view that fills in the mission description from the info stash when opened and
 * clears it when closed. Its resume and quit buttons go to the pause controller, and its options
 * button opens the options view.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Menu.Options;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.PauseUI {
  public class PauseView : BaseView, IPauseView {
    [Inject] private IPauseUIController pauseUiController;
    [Inject] private IOptionsView optionsView;
    [Inject] private IInfoStashManager infoStashManager;

    [SerializeField] private Text missionDescriptionText;

    public override void Open() {
      // The text is set before base.Open so the current round description is there as soon as the
      // view appears.
      missionDescriptionText.text = infoStashManager.GetRoundDescription();
      base.Open();
      Debug.Log("暂停界面");
      ZsfzSdkObject.AllGGTimeChaPin();
    }

    public override void Close() {
      missionDescriptionText.text = string.Empty;
      base.Close();
    }

    public override IUIController GetCurrrentController() {
      return pauseUiController;
    }

    public override ViewType GetViewType() {
      return ViewType.Content;
    }

    /// <summary>
    /// Button handler; the controller's Resume opens the game view instead of closing this one
    /// directly.
    /// </summary>
    public void Resume() {
      pauseUiController.Resume();
    }

    public void OptionsClick() {
      optionsView.Open();
    }

    public void Quit() {
      pauseUiController.Quit();
    }
  }
}
