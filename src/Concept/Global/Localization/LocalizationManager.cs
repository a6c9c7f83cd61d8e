/*
 * Keeps the active language, its translation table and per-language fonts, and raises
 * LanguageChangedEvent to listeners after a switch. PostResolved builds the font lookup, loads the
 * files and creates the event controller before picking the starting language, because
 * ChangeLanguage needs both the files and the controller. The language is picked again each time
 * remote config finishes loading. Translate replaces '~'-delimited keys in a text with entries
 * from the table, and ChangeLanguage saves the choice in preferences.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Global.Localization
{
    [Singleton]
    [PostResolveDependency(typeof (IPreferenceManager), typeof(IRemoteConfigManager))]
    public class LocalizationManager : MonoBehaviour, ILocalizationManager, IPostResolved, IEventController<LanguageChangedEvent>
    {
        /// <summary>
        /// Set in the inspector. PostResolved adds each entry keyed by language, so two entries for
        /// one language make it throw.
        /// </summary>
        public LanguageParametrs[] SpecificParametrs;

        public bool WriteUnusedKeysInFiles;
        
        [Inject] 
        private IPreferenceManager preferenceManager;
        [Inject]
        private ILoadSceneManager loadSceneManager;
        [Inject]
        private IRemoteConfigManager remoteConfigManager;

        private EventController<LanguageChangedEvent> eventController;
        
        private LanguageType currentLanguage;
        private Font standartFont;
        
        private readonly Dictionary<LanguageType, string> languageNames = new Dictionary<LanguageType, string>()
        {
            {LanguageType.Zh, "English"},
            {LanguageType.Ru, "Русский"},
            {LanguageType.Bn, "বাংলা"},
            {LanguageType.De, "Deutsch"},
            {LanguageType.Fr, "Français"},
            {LanguageType.Es, "Spanish"},
            {LanguageType.It, "Italian"},
            {LanguageType.Ko, "우리말"},
            {LanguageType.Ms, "بهاس ملايو"},
            {LanguageType.Nl, "Nederlands"},
            {LanguageType.Pt, "Português"},
            {LanguageType.Tr, "Türkçe"},
            {LanguageType.Ur, "اردو\u200E"}
        };
        
        /// <summary>
        /// Holds translations for currentLanguage only and is refilled from scratch on every
        /// switch.
        /// </summary>
        private readonly Dictionary<string, string> translations = new Dictionary<string, string>();
        private readonly Dictionary<LanguageType, LanguageParametrs> typeToParametrs =
            new Dictionary<LanguageType, LanguageParametrs>();
        
        /// <summary>
        /// Scratch list reused by every Translate call and cleared at its start.
        /// </summary>
        private readonly List<string> keysList = new List<string>();
        /// <summary>
        /// Collects each key that Translate could not find, once per key.
        /// </summary>
        private readonly List<string> unusedKeys = new List<string>();
        
        private readonly LocalizationFileManager fileManager = new LocalizationFileManager();


        public void PostResolved()
        {
            for (int i = 0; i < SpecificParametrs.Length; i++)
            {
                LanguageParametrs parametrs = SpecificParametrs[i];
                typeToParametrs.Add(parametrs.LanguageType, parametrs);
            }

            fileManager.InitLocalizationFiles();

            eventController = new EventController<LanguageChangedEvent>(loadSceneManager, true);
            
            standartFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
            // Starting at None makes the first ChangeLanguage call go ahead for any other
            // language.
            currentLanguage = LanguageType.None;
            
            InitLanguage();

            // Remote config can change IsSystemLanguage, so the language is chosen again once the
            // config loads; ChangeLanguage ignores an unchanged result.
            remoteConfigManager.AddListener(new OnLoadRemoteConfigEvent(), (configEvent) => { InitLanguage(); },
                EventContextType.Global);
        }

        public LanguageType GetCurrentLanguageType()
        {
            return currentLanguage;
        }

        /// <summary>
        /// Clearing comes before filling because FillLanguageDictionary uses Add and would throw on
        /// leftover keys. If no file exists for the language, its exception leaves currentLanguage
        /// set and translations empty, with no event raised and nothing saved.
        /// </summary>
        public void ChangeLanguage(LanguageType newLanguage)
        {
            if (newLanguage == currentLanguage)
            {
                return;
            }
            
            currentLanguage = newLanguage;
            translations.Clear();
            
            fileManager.FillLanguageDictionary(currentLanguage, translations);
            eventController.RaiseEvent(new LanguageChangedEvent());
            
            preferenceManager.SaveValue(KeysContainer.OptionsKeys.CurrentLanguage, currentLanguage);
        }

        /// <summary>
        /// Splits the text on '~' and looks up each non-blank piece. For example, 'Hello ~Play~
        /// ~Exit~' gives 'Hello ', 'Play', ' ' and 'Exit': the ' ' passes through unchanged while
        /// the other three are looked up. A text with no '~' is looked up whole.
        /// </summary>
        public string Translate(string text)
        {
            keysList.Clear();
            LocalizationUtils.SplitTextOnKeys(text, keysList, false);
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < keysList.Count; i++)
            {
                string key = keysList[i];
                string translation = key;

                if (!LocalizationUtils.StringIsWhiteSpaces(key))
                {
                    // A failed TryGetValue sets translation to null, which StringBuilder.Append
                    // adds as nothing, so a missing key vanishes from the output.
                    if (!translations.TryGetValue(key, out translation))
                    {
                        Debug.Log("Not found treanslation for: '" + key + "'.");
                        if (!unusedKeys.Contains(key))
                        {
                            unusedKeys.Add(key);
                        }
                    }
                }

                stringBuilder.Append(translation);
            }

            // Removes the '\r' left by CRLF file lines and turns the two-character sequence \n in
            // file text into a real line break.
            stringBuilder.Replace("\r", string.Empty).Replace("\\n", "\n");

            return stringBuilder.ToString();
        }

        public Font GetFontForCurrentLanguage()
        {
            return GetFontForLanguage(currentLanguage);
        }

        public Font GetFontForLanguage(LanguageType languageType)
        {
            Font resultFont;
            LanguageParametrs parametrs;
            // Falls back to the built-in Arial font when the language has no entry or its entry
            // has no font.
            if (typeToParametrs.TryGetValue(languageType, out parametrs) && parametrs.LanguageFont != null)
            {
                resultFont = parametrs.LanguageFont;
            }
            else
            {
                resultFont = standartFont;
            }

            return resultFont;
        }

        public LanguageType[] GetAvaibleLanguages()
        {
            return fileManager.AvaibleLanguages;
        }

        public string GetLanguageName(LanguageType languageType)
        {
            string languageName;
            if (!languageNames.TryGetValue(languageType, out languageName))
            {
                throw new Exception(string.Format("Not found language name for type: '{0}'.", languageType));
            }

            return languageName;
        }

        public void AddListener(LanguageChangedEvent baseEvent, Action<LanguageChangedEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(LanguageChangedEvent baseEvent, Action<LanguageChangedEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        private void InitLanguage()
        {
            SystemLanguage systemLanguage = Application.systemLanguage;
            LanguageType finalyLanguage;

            // The system language wins only when remote config allows it and the player has not
            // picked a language. Otherwise the saved choice is used, defaulting to Zh.
            if (remoteConfigManager.GetBoolValue(RemoteConfigParameterName.IsSystemLanguage) && 
                !preferenceManager.LoadValue(KeysContainer.OptionsKeys.LanguageCustomChanged, false))
            {
                finalyLanguage = ParseSystemLanguageToLanguageType(systemLanguage);
            }
            else
            {
                finalyLanguage = preferenceManager.LoadValue(KeysContainer.OptionsKeys.CurrentLanguage, LanguageType.Zh);
            }
            
            ChangeLanguage(finalyLanguage);
        }

        private LanguageType ParseSystemLanguageToLanguageType(SystemLanguage sysLanguage)
        {
            LanguageType result;

            // Only Russian and French map to their own types; every other system language gives
            // Zh.
            switch (sysLanguage)
            {
                case SystemLanguage.Russian:
                {
                    result = LanguageType.Ru;
                    break;
                }
                case SystemLanguage.French:
                {
                    result = LanguageType.Fr;
                    break;
                }
                default:
                {
                    result = LanguageType.Zh;
                    break;
                }
            }
            
            return result;
        }

        private void WriteUnusedKeys()
        {
            // Does nothing unless the inspector flag is on and some keys were missed. Missed keys
            // are merged into every file without deleting any.
            if (!WriteUnusedKeysInFiles || unusedKeys.Count == 0)
            {
                return;
            }
            
            fileManager.RefreshLocalizationFiles(unusedKeys.ToArray(), false);
        }

        private void OnApplicationQuit()
        {
        }
    }
}
