/*
 * A row in the language list. Init binds the row to its view, sets its font and name, and hides
 * the selection mark. Clicks are forwarded to that view, which decides when the mark is shown.
 */
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Menu.Options
{
  public class LanguageItem : MonoBehaviour
  {
    public Text LanguageNameText;
    public Image SelectedLanguageImage;

    private ILanguageView currentView;

    public void Init(ILanguageView view, string languageName, Font font)
    {
      currentView = view;
      LanguageNameText.font = font;
      LanguageNameText.text = languageName;
      SelectedLanguageImage.gameObject.SetActive(false);
    }

    public void ItemClick()
    {
      // Needs Init to have run first, because currentView is only set there.
      currentView.LanguageItemClick(this);
    }

    public void SetSelectedItemStatus(bool status)
    {
      SelectedLanguageImage.gameObject.SetActive(status);
    }
  }
}
