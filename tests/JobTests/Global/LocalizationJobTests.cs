/*
 * Checks that LocalizedText translates the ~KEY~ tokens of a Text when its scene loads,
 * retranslates and changes its font on a language change, and that the chosen language is still in
 * force after the first scene is composed again.
 */
using System.Collections;
using Brarorix.Concept.Global.Localization;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using UnityEngine.UI;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// The localization job: texts in a scene follow the language, and the language is kept.
    /// </summary>
    public class LocalizationJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G3_a_language_change_retranslates_scene_texts_and_is_kept_after_a_reload()
        {
            yield return LoadComposed("InitScene");
            Text text = null;
            // The builder runs when G3Scene loads, so text is assigned only during the Load below.
            SceneRegistry.Register("G3Scene", () =>
            {
                Add<SceneContext>();
                text = Add<Text>();
                text.text = "~LEVEL~ ~Weapon_Pistol~";
                // Added after the tokens are written, so they are in place whenever the component
                // first translates.
                text.gameObject.AddComponent<LocalizedText>();
            });
            yield return Load("G3Scene");
            Assert.That(text.text, Is.EqualTo("Level Pistol"));

            Global<ILocalizationManager>().ChangeLanguage(LanguageType.Ru);
            // No yield between the change and the check: the text is retranslated within the
            // ChangeLanguage call.
            Assert.That(text.text, Is.EqualTo("Уровень Пистолет"));
            Assert.That(text.font, Is.EqualTo(Global<ILocalizationManager>().GetFontForCurrentLanguage()).And.Not.Null);
            DestroyEverything();

            yield return LoadComposed("InitScene");
            // Composed anew, Translate still gives Russian, so the language choice survived the
            // restart.
            Assert.That(Global<ILocalizationManager>().Translate("~YES~ ~NO~"), Is.EqualTo("Да Нет"));
            Global<ILocalizationManager>().ChangeLanguage(LanguageType.Zh);
        }
    }
}
