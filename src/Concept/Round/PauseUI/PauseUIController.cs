/*
 * Controls the pause screen. Opening it freezes game time and pauses sound, and closing it
 * restores both. Resume opens the game view, and quit closes the pause state before loading the
 * configured quit scene as the single scene.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.UIPanel;
using Brarorix.Concept.Global.Sound;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Round.PauseUI {
  [Singleton]
  public class PauseUIController : BaseUIController, IPauseUIController {
    [SelectiveString("SceneNames")]
    public string QuitSceneName;

    [Inject] private ILoadSceneManager loadSceneManager;
    [Inject] private IPanelManager panelManager;
    [Inject] private IPauseView pauseView;
    [Inject] private IGameView gameView;
    [Inject] private ISoundManager soundManager;

    public override void OnOpen() {
      base.OnOpen();
      // A time scale of zero stops updates driven by Time.deltaTime while the pause screen is
      // shown.
      Time.timeScale = 0f;
      soundManager.SetPause(true);
    }

    public override void OnClose() {
      base.OnClose();
      Time.timeScale = 1f;
      soundManager.SetPause(false);
    }

    public void Resume() {
      gameView.Open();
    }

    public void Quit() {
      // Runs first so the time scale is back at 1 and sound is unpaused before the scene changes.
      OnClose();
      loadSceneManager.LoadSceneAsync(QuitSceneName, LoadSceneMode.Single, false);
    }
  }
}
