using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.Sound;
using Brarorix.Injectro.Core;
using static Brarorix.Concept.Global.KeysContainer;

namespace Brarorix.Concept.Menu.Options
{
  /// <summary>
  /// Sets the music and sound volumes the sound manager keeps, and lists the languages that have
  /// a file, each name in its own font; a language picked there is the player's own choice.
  /// </summary>
  [Singleton]
  public class OptionsUIController : BaseUIController, IOptionsUIController
  {
    [Inject]
    private IOptionsView optionsView;
    [Inject]
    private ILanguageView languageView;
    [Inject]
    private ISoundManager soundManager;
    [Inject]
    private ILocalizationManager localizationManager;
    [Inject]
    private IPreferenceManager preferenceManager;

    public override void OnOpen()
    {
      base.OnOpen();
      optionsView.SetVolumes(soundManager.GetMusicVolume(), soundManager.GetSoundVolume());
    }

    public void MusicVolumeChanged(float volume)
    {
      soundManager.SetMusicVolume(volume);
    }

    public void SoundVolumeChanged(float volume)
    {
      soundManager.SetSoundVolume(volume);
    }

    /// <summary>
    /// The language view returns its items to the pool when it closes, so the list is drawn on
    /// every opening.
    /// </summary>
    public void LanguageButtonClicked()
    {
      languageView.Open();
      foreach (LanguageType languageType in localizationManager.GetAvaibleLanguages())
      {
        languageView.DrawLanguageItem(languageType, localizationManager.GetLanguageName(languageType),
          localizationManager.GetFontForLanguage(languageType));
      }

      languageView.SetSelectedLanguage(localizationManager.GetCurrentLanguageType());
    }

    public void LanguageChangeClicked(LanguageType languageType)
    {
      localizationManager.ChangeLanguage(languageType);
      preferenceManager.SaveValue(OptionsKeys.LanguageCustomChanged, true);
      languageView.SetSelectedLanguage(languageType);
    }
  }
}
