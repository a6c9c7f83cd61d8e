using System.Collections;
using System.Linq;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.PrivacyPolicy;
using Brarorix.Example;
using Brarorix.Injectro.Core;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Brarorix.JobTests
{
    /// <summary>
    /// Base of the job tests: scenes are built in code and loaded as the game loads them; every
    /// object and mock is gone after each test.
    /// </summary>
    public abstract class JobTest
    {
        [TearDown]
        public void DestroyEverything()
        {
            foreach (var gameObject in Object.FindObjectsOfType<GameObject>())
            {
                if (gameObject != null && gameObject.transform.parent == null)
                {
                    Object.DestroyImmediate(gameObject);
                }
            }

            Mocks.ClearMocks();
        }

        /// <summary>
        /// Loads a scene as the host composes it; the first scene is InitScene, with the global beans.
        /// </summary>
        protected static IEnumerator LoadComposed(string sceneName)
        {
            SceneComposition.RegisterScenes();
            yield return Load(sceneName);
        }

        /// <summary>
        /// Loads the menu as a player who has passed the tutorial reaches it: InitScene, then the
        /// privacy policy accepted.
        /// </summary>
        protected static IEnumerator LoadMenu()
        {
            yield return LoadComposed("InitScene");
            Global<IPreferenceManager>().SaveValue("TutorialPassed", true);
            ((PrivacyPolicyView) Global<IPrivacyPolicyView>()).AcceptClick();
            yield return WaitForScene("Menu");
        }

        /// <summary>
        /// Runs frames until the scene is loaded and its beans resolved, for at most the given frames (a few seconds
        /// of game time unless told).
        /// </summary>
        protected static IEnumerator WaitForScene(string sceneName, int frames = 300)
        {
            yield return Frames(frames, () => SceneManager.GetSceneByName(sceneName).isLoaded);
            yield return null;
        }

        /// <summary>
        /// Runs count frames, or fewer once until holds.
        /// </summary>
        protected static IEnumerator Frames(int count, System.Func<bool> until = null)
        {
            for (int frame = 0; frame < count && (until == null || !until()); frame++)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Frames until the condition holds, for at most the given seconds of real time: what answers from a
        /// background thread or a server answers in real time.
        /// </summary>
        protected static IEnumerator Until(System.Func<bool> condition, float seconds)
        {
            for (var deadline = Time.realtimeSinceStartup + seconds; !condition() && Time.realtimeSinceStartup < deadline;)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The game's clock, mocked to tell the time now gives.
        /// </summary>
        protected static void MockTime(System.Func<System.DateTime> now)
        {
            var time = Substitute.For<ITimeManager>();
            time.GetCurrentDateTime().Returns(_ => now());
            Mocks.Add(time);
        }

        /// <summary>
        /// The text of a view's child text of that name, shown or not.
        /// </summary>
        protected static string Text(Component view, string name)
        {
            return view.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;
        }

        protected static T Global<T>()
        {
            return GlobalContext.Instance.GetBean<T>();
        }

        /// <summary>
        /// A bean of the scene loaded last (the menu, a round).
        /// </summary>
        protected static T Scene<T>()
        {
            return SceneContext.Instance.GetBean<T>();
        }

        protected static IEnumerator Load(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var loading = SceneManager.LoadSceneAsync(sceneName, mode);
            while (!loading.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// A new object holding a component, as a scene holds it.
        /// </summary>
        protected static T Add<T>(Transform parent = null) where T : Component
        {
            var gameObject = new GameObject(typeof(T).Name);
            gameObject.transform.SetParent(parent, false);
            return gameObject.AddComponent<T>();
        }
    }
}
