/*
 * Options screen that the controller fills with the current music and sound volumes.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Options
{
  /// <summary>
  /// The options screen.
  /// </summary>
  public interface IOptionsView : IView, IBean
  {
    void SetVolumes(float musicVolume, float soundVolume);
  }
}
