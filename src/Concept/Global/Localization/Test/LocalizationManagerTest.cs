/*
 * Play-mode tests that load a scene named after the class with a substituted preference manager
 * that reports Zh as the saved language. They then check ILocalizationManager translation,
 * language switching, change notifications and a LocalizedText component in that scene. Each test
 * stubs the preference read before LoadScene so the manager sees it while the scene starts, and
 * fetches the manager from the injection context afterwards. TearDown removes every root object so
 * scene objects don't carry over to the next test.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Brarorix.Concept.Common.TestHelpers;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;

namespace Brarorix.Concept.Global.Localization.Test
{
    public class LocalizationManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => nameof(LocalizationManagerTest);


        [SuppressMessage("ReSharper", "SpecifyACultureInStringConversionExplicitly"), UnityTest]
        public IEnumerator Invoke_LocalizetionManager_Translation()
        {
            var preferencesMock =
                Substitute.For<IPreferenceManager>();
            Mocks.Add<IPreferenceManager>(preferencesMock);
            // The stub must exist before LoadScene, because the manager reads the current language
            // while the scene loads, as the Received(1) check below confirms.
            preferencesMock.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>()).Returns(LanguageType.Zh);

            yield return LoadScene();

            var localizationManager = context.GetBean<ILocalizationManager>();
            // Exactly one read of the language key is expected during load; a second read or none
            // fails the test.
            preferencesMock.Received(1).LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>());

            var key1 = "testKey1";
            // Text between a pair of tildes is treated as a key: each ~key~ is replaced by its
            // translation and the space between is kept, so this yields "test1 test2".
            var key2 = "~testKey1~ ~testKey2~";
            Assert.That(localizationManager.Translate(key1), Is.EqualTo("test1"));
            Assert.That(localizationManager.Translate(key2), Is.EqualTo("test1 test2"));
        }


        [SuppressMessage("ReSharper", "SpecifyACultureInStringConversionExplicitly"), UnityTest]
        public IEnumerator Invoke_LocalizetionManager_ChangeLanguage()
        {
            var preferencesMock =
                Substitute.For<IPreferenceManager>();
            Mocks.Add<IPreferenceManager>(preferencesMock);
            preferencesMock.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>()).Returns(LanguageType.Zh);

            yield return LoadScene();

            var localizationManager = context.GetBean<ILocalizationManager>();

            var key1 = "testKey1";
            var key2 = "~testKey1~ ~testKey2~";
            Assert.That(localizationManager.Translate(key1), Is.EqualTo("test1"));
            Assert.That(localizationManager.Translate(key2), Is.EqualTo("test1 test2"));

            // There is no yield after switching, so the new language must apply at once to the
            // following Translate calls.
            localizationManager.ChangeLanguage(LanguageType.Ru);

            Assert.That(localizationManager.Translate(key1), Is.EqualTo("тест1"));
            Assert.That(localizationManager.Translate(key2), Is.EqualTo("тест1 тест2"));
        }
        
        
        [UnityTest]
        public IEnumerator Invoke_LocalizetionManager_ChangeLanguageEvents()
        {
            var preferencesMock = TestUtils.Mock<IPreferenceManager>();
            preferencesMock.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>()).Returns(LanguageType.Zh);

            yield return LoadScene();
            var localizationManager = context.GetBean<ILocalizationManager>();
            var testKey1 = "testKey1";
            var testKey2 = "~testKey1~ ~testKey2~";
            var translatedString1 = string.Empty;
            var translatedString2 = string.Empty;

            // The handler writes into the locals, so the asserts below only pass if ChangeLanguage
            // raises LanguageChangedEvent synchronously and the listener already sees the new
            // language when it translates.
            localizationManager.AddListener(new LanguageChangedEvent(), langEvent =>
            {
                translatedString1 = localizationManager.Translate(testKey1);
                translatedString2 = localizationManager.Translate(testKey2);
            });

            localizationManager.ChangeLanguage(LanguageType.Ru);

            Assert.That(translatedString1, Is.EqualTo("тест1"));
            Assert.That(translatedString2, Is.EqualTo("тест1 тест2"));

            // A second switch must fire the listener again, overwriting both strings with the Fr
            // results.
            localizationManager.ChangeLanguage(LanguageType.Fr);

            Assert.That(translatedString1, Is.EqualTo("laTest1"));
            Assert.That(translatedString2, Is.EqualTo("laTest1 laTest2"));
        }
        
        [UnityTest]
        public IEnumerator Invoke_LocalizetionManager_LocalizedText()
        {
            var preferencesMock = TestUtils.Mock<IPreferenceManager>();
            preferencesMock.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, Arg.Any<LanguageType>()).Returns(LanguageType.Zh);
            
            yield return LoadScene();
            var localizationManager = context.GetBean<ILocalizationManager>();
            // The scene must contain a LocalizedText, otherwise the assertion below fails on a
            // null reference.
            var localizetionText = Object.FindObjectOfType<LocalizedText>();

            Assert.That(localizetionText.GetText(), Is.EqualTo("test1 test2 test1 test2"));

            // The assertion follows with no frame passing, so LocalizedText must refresh itself
            // during ChangeLanguage.
            localizationManager.ChangeLanguage(LanguageType.Ru);

            Assert.That(localizetionText.GetText(), Is.EqualTo("тест1 тест2 тест1 тест2"));
        }

        
        [TearDown]
        public void DestroyEveryObject()
        {
            var objects = Object.FindObjectsOfType<GameObject>();

            int counter = 0;

            foreach (var gameObject in objects)
            {
                // Destroying a root also destroys its children at once, and Unity's overloaded ==
                // reports those destroyed children as null, so they are skipped here.
                if (gameObject == null)
                    continue;

                // Only roots are destroyed and counted; their children go with them.
                if (gameObject.transform.parent == null)
                {
                    Object.DestroyImmediate(gameObject);
                    counter++;
                }
            }

            Debug.LogFormat("{0} objects destroyed", counter);
        }
    }
}
