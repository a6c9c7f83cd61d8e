/*
 * Translates a UI Text in place, treating the text authored on the component as the key string. It
 * redoes both the translation and the font on each LanguageChangedEvent.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Localization
{
    [RequireComponent(typeof (Text))]
    [PostResolveDependency(typeof (ILocalizationManager))]
    public class LocalizedText : MonoBehaviour, IPostResolved
    {
        [SerializeField]
        private bool inGlobalContext;

        [Inject]
        private ILocalizationManager localizationManager;

        private Text uiText;
        private string keyString;

        public void PostResolved()
        {
            uiText = GetComponent<Text>();
            // Captured once, before the first translation overwrites uiText.text, so later
            // switches translate the original keys rather than already translated text.
            keyString = uiText.text;
            
            TranslateText();

            localizationManager.AddListener(new LanguageChangedEvent(), (languageEvent) => { TranslateText(); },
                inGlobalContext ? EventContextType.Global : EventContextType.Scene);
        }
        
        /// <summary>
        /// Returns the translated text currently shown, not the keys.
        /// </summary>
        public string GetText()
        {
            return uiText.text;
        }

        private void TranslateText()
        {
            uiText.text = localizationManager.Translate(keyString);
            uiText.font = localizationManager.GetFontForCurrentLanguage();
        }
    }
}
