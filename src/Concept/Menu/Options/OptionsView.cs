using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Options
{
  /// <summary>
  /// The options pop-up of the home screen and of the pause screen: the music and sound volume
  /// sliders and the button to the language list. A pop-up, so the pause screen under it stays
  /// open and the round stays paused.
  /// </summary>
  public class OptionsView : BaseView, IOptionsView
  {
    public Slider MusicSlider;
    public Slider SoundSlider;

    [Inject]
    private IOptionsUIController controller;

    public override IUIController GetCurrrentController()
    {
      return controller;
    }

    public override ViewType GetViewType()
    {
      return ViewType.PopUp;
    }

    public void SetVolumes(float musicVolume, float soundVolume)
    {
      MusicSlider.value = musicVolume;
      SoundSlider.value = soundVolume;
    }

    public void MusicVolumeChanged(float volume)
    {
      controller.MusicVolumeChanged(volume);
    }

    public void SoundVolumeChanged(float volume)
    {
      controller.SoundVolumeChanged(volume);
    }

    public void LanguageClick()
    {
      controller.LanguageButtonClicked();
    }

    public void CloseClick()
    {
      Close();
    }
  }
}
