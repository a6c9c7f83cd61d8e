/*
 * Covers three jobs of the composed first scene: preferences saved and read back after a restart,
 * remote config values read from a file named by the REMOTE_CONFIG_VALUES environment variable and
 * announced by an event, and scene loading with its loading view and scene events. Each test
 * composes InitScene itself; the remote config test removes its variable in finally, so a failure
 * leaves no setting behind for later tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.RemoteConfig;
using NUnit.Framework;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// The jobs the first scene's beans do: preferences, remote config and scene loading.
    /// </summary>
    public class StartJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G4_preferences_keep_values_of_any_type_across_a_reload()
        {
            yield return LoadComposed("InitScene");
            // A dictionary of DateTime values shows that preferences keep nested non-primitive
            // types, not only numbers.
            var saved = new Dictionary<int, DateTime> {{3, new DateTime(2026, 12, 14)}};
            Global<IPreferenceManager>().SaveValue("G4.Dates", saved);
            Global<IPreferenceManager>().SaveValue("G4.Float", 2.5f);
            DestroyEverything();

            yield return LoadComposed("InitScene");
            var preferences = Global<IPreferenceManager>();
            Assert.That(preferences.LoadValue("G4.Dates", new Dictionary<int, DateTime>()), Is.EqualTo(saved));
            Assert.That(preferences.LoadValue("G4.Float", 0f), Is.EqualTo(2.5f));
            // A key never saved gives back the default passed in.
            Assert.That(preferences.LoadValue("G4.Missing", 7), Is.EqualTo(7));
        }

        [UnityTest]
        public IEnumerator G5_remote_config_values_arrive_with_an_event()
        {
            var valuesFile = Path.GetTempFileName();
            // One key=value pair per line.
            File.WriteAllText(valuesFile, "MobHealth=2.5\nIsSystemLanguage=true\n");
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_VALUES", valuesFile);
            try
            {
                yield return LoadComposed("InitScene");
                var remoteConfig = Global<IRemoteConfigManager>();
                // Before the event MobHealth still reads 1, not the file's 2.5.
                Assert.That(remoteConfig.GetDoubleValue(RemoteConfigParameterName.MobHealth), Is.EqualTo(1d));
                // A language set and saved before the values arrive, not picked by the player.
                Global<ILocalizationManager>().ChangeLanguage(LanguageType.Ru);
                var arrived = false;
                remoteConfig.AddListener(new OnLoadRemoteConfigEvent(), loaded => arrived = true, EventContextType.Global);
                // The service answers from a background thread, in real time.
                yield return Until(() => arrived, 5f);

                Assert.That(arrived, Is.True);
                Assert.That(remoteConfig.GetDoubleValue(RemoteConfigParameterName.MobHealth), Is.EqualTo(2.5d));
                Assert.That(remoteConfig.GetBoolValue(RemoteConfigParameterName.IsSystemLanguage), Is.True);
                // The device's language (English) is taken once the values allow it.
                Assert.That(Global<ILocalizationManager>().GetCurrentLanguageType(), Is.EqualTo(LanguageType.Zh));
            }
            finally
            {
                Environment.SetEnvironmentVariable("REMOTE_CONFIG_VALUES", null);
            }
        }

        [UnityTest]
        public IEnumerator G1_scene_load_shows_the_loading_view_raises_scene_events_and_hides_the_view()
        {
            yield return LoadComposed("InitScene");
            var loadSceneManager = Global<ILoadSceneManager>();
            var events = new List<string>();
            loadSceneManager.AddListener(new LoadSceneEvent(), e => events.Add("load " + e.Scene.name), EventContextType.Global);
            loadSceneManager.AddListener(new UnloadSceneEvent(), e => events.Add("unload " + e.Scene.name), EventContextType.Global);
            // Menu is ready without any download; an unknown name is not.
            Assert.That(loadSceneManager.SceneIsReady("Menu"), Is.True);
            Assert.That(loadSceneManager.SceneIsReady("NoSuchScene"), Is.False);

            loadSceneManager.LoadSceneAsync("Menu");
            // The loading view is on within the LoadSceneAsync call, before any frame passes.
            Assert.That(Global<ILoadingView>().GetGameObject().activeSelf, Is.True);
            // Waits up to 10 frames, or until both events have been recorded.
            yield return Frames(10, () => events.Count >= 2);

            // The old scene's unload is raised before the new scene's load.
            Assert.That(events, Is.EqualTo(new[] {"unload InitScene", "load Menu"}));
            var loadingView = Global<ILoadingView>().GetGameObject();
            yield return Frames(30, () => !loadingView.activeSelf);

            Assert.That(loadingView.activeSelf, Is.False);

            ((LoadSceneManager) loadSceneManager).TryLoadScene("TestScene1", LoadSceneMode.Additive, true);
            yield return Frames(30, () => events.Count >= 3 && !loadingView.activeSelf);
            Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("TestScene1"));
        }
    }
}
