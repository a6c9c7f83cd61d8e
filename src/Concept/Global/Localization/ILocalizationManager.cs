using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Localization
{
    /// <summary>
    /// Translates text keys into the current language, switches the language and supplies its
    /// font; listeners hear of each language change.
    /// </summary>
    public interface ILocalizationManager : IEventController<LanguageChangedEvent>, IBean
    {
        string Translate(string text);
        void ChangeLanguage(LanguageType newLanguage);
        Font GetFontForCurrentLanguage();
        Font GetFontForLanguage(LanguageType languageType);
        LanguageType GetCurrentLanguageType();
        LanguageType[] GetAvaibleLanguages();
        string GetLanguageName(LanguageType languageType);
    }
}
