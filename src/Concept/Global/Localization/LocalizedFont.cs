/*
 * Keeps a UI Text's font in step with the current language. It sets the font once dependencies are
 * resolved and sets it again on each LanguageChangedEvent.
 */
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Global.Localization
{
    [RequireComponent(typeof (Text))]
    [PostResolveDependency(typeof (ILocalizationManager))]
    public class LocalizedFont : MonoBehaviour, IPostResolved
    {
        [SerializeField]
        private bool inGlobalContext;

        [Inject]
        private ILocalizationManager localizationManager;

        private Text uiText;

        public void PostResolved()
        {
            uiText = GetComponent<Text>();
            ApplyFont();

            // inGlobalContext picks the Global event context for the listener instead of Scene.
            localizationManager.AddListener(new LanguageChangedEvent(), (languageEvent) => { ApplyFont(); },
                inGlobalContext ? EventContextType.Global : EventContextType.Scene);
        }

        private void ApplyFont()
        {
            uiText.font = localizationManager.GetFontForCurrentLanguage();
        }
    }
}
