using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Options
{
  /// <summary>
  /// Logic of the options screen, including the change of language.
  /// </summary>
  public interface IOptionsUIController : IUIController, IBean
  {
    void LanguageChangeClicked(LanguageType languageType);
    void MusicVolumeChanged(float volume);
    void SoundVolumeChanged(float volume);
    void LanguageButtonClicked();
  }
}
