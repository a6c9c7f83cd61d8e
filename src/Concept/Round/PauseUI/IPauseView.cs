using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.PauseUI {
  /// <summary>
  /// The round's pause screen.
  /// </summary>
  public interface IPauseView : IView, IBean { }
}
