/*
 * Checks that LocalInitiatorTestScene loads, and that its global context scene can then be loaded
 * additively on top of it.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
    public class InitGlobalContextTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "LocalInitiatorTestScene";

        [UnityTest]
        public IEnumerator Scene_with_local_context_loaded_correctly()
        {
            // This test has no asserts. It passes if loading the scene and the following frame
            // finish without a failure.
            yield return LoadScene();
            yield return null;
        }
        
        [UnityTest]
        public IEnumerator SceneManager_sceneLoaded_event_is_clear()
        {
            yield return LoadScene();
            // The scene context supplies the name of the global context scene, and loading that
            // scene additively keeps the current scene loaded.
            var contextInstance = (SceneContext) context;
            var globalContextSceneName = contextInstance.GlobalContextSceneName;
            var loading = SceneManager.LoadSceneAsync(globalContextSceneName, LoadSceneMode.Additive);
            while (!loading.isDone)
            {
                yield return null;
            }
            yield return null;
        }
    }
}
