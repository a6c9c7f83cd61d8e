using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Localization;
using UnityEngine;

namespace Brarorix.Concept.Menu.Options
{
  /// <summary>
  /// Pop-up with the list of languages to choose from.
  /// </summary>
  public interface ILanguageView : IView
  {
    void LanguageItemClick(LanguageItem item);
    void DrawLanguageItem(LanguageType languageType, string languageName, Font font);
    void SetSelectedLanguage(LanguageType languageType);
  }
}
