using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.PauseUI {
  /// <summary>
  /// Logic of the pause screen: back to the round, or out of it.
  /// </summary>
  public interface IPauseUIController : IUIController, IBean {
    void Resume();
    void Quit();
  }
}
