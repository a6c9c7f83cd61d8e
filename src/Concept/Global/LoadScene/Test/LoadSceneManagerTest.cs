/*
 * Tests scene loading end to end. A substituted network resources manager is registered, and a
 * real asset bundle is downloaded to get a scene path. The stub is set to hand out that path and
 * to report the bundle as downloaded. After a bootstrap scene provides the global context, the
 * test loads one scene from the build and one from the bundle, each followed by a fixed real-time
 * wait. It then checks the load and unload events and the calls made on the stub.
 */
using System.Collections;
using NSubstitute;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.NetworkResources;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.LoadScene.Test
{
    public class LoadSceneManagerTest
    {
        private const string ScenePathForLoad = "TestLoadScene";
        private const string SceneNameInBuild = "TestScene1";
        private const string SceneNameInBundle = "TestScene2";
        private const string BundleForTestURL =
            "http://resources.example/network-resources/uploads/testbundleforloadscene";
        private const float SceneLoadTimeOut = 2f;

        private GlobalContext globalContext;

        /// <summary>
        /// Loads the bootstrap scene and reads GlobalContext.Instance only after the load operation
        /// has completed.
        /// </summary>
        public IEnumerator LoadScene(string name)
        {
            var operation = SceneManager.LoadSceneAsync(ScenePathForLoad);
            
            yield return operation;

            globalContext = GlobalContext.Instance;
        }
        
        [UnityTest]
        public IEnumerator LoadScene()
        {
            INetworkResourcesManager netResourcesManager = Substitute.For<INetworkResourcesManager>();
            // The substitute is registered before the bootstrap scene is loaded.
            Mocks.Add<INetworkResourcesManager>((IBean)netResourcesManager);
            
            WWW www = new WWW(BundleForTestURL);
            yield return www;
            
            // A failed download fails the test here, before the asset bundle access below.
            if (www.error != null)
            {
                Assert.Fail(www.error);
            }

            AssetBundle assetBundle = www.assetBundle;
            string testScenePathInBundle = assetBundle.GetAllScenePaths()[0];
                
            netResourcesManager.GetSceneFromBundle(Arg.Any<string>()).Returns(testScenePathInBundle);
            // Both overloads of the download-status query return true, so whichever one the load
            // manager calls, the bundle scene counts as already downloaded.
            netResourcesManager.GetSceneBundleDownloadedStatus(Arg.Any<string>(), true).Returns(true);
            netResourcesManager.GetSceneBundleDownloadedStatus(Arg.Any<string>(), out float _,
                Arg.Any<bool> ())
                .Returns(true);

            yield return LoadScene(ScenePathForLoad);
            
            ILoadSceneManager loadSceneManager = globalContext.GetBean<ILoadSceneManager>();
            
            bool sceneIsLoaded = false;
            bool sceneIsUnloaded = false;
            // Starts true and only the Scene-context listener can clear it, so the final assertion
            // fails if that listener ever runs.
            bool eventDeletedOnSceneChange = true;

            SceneEvent loadSceneEvent = new LoadSceneEvent();
            SceneEvent unloadSceneEvent = new UnloadSceneEvent();
            
            loadSceneManager.AddListener(loadSceneEvent, (s) => { eventDeletedOnSceneChange = false; }, EventContextType.Scene);
            loadSceneManager.AddListener(loadSceneEvent, (s) => { sceneIsLoaded = s.Scene.isLoaded; }, EventContextType.Global);
            loadSceneManager.AddListener(unloadSceneEvent, (s) => { sceneIsUnloaded = true; }, EventContextType.Global);
            
            // If SceneIsReady returns false, nothing is loaded and the assertion after the wait
            // fails.
            if (loadSceneManager.SceneIsReady(SceneNameInBuild))
            {
                loadSceneManager.LoadSceneAsync(SceneNameInBuild);
            }
            // This is a fixed wait rather than a wait on the load itself, so each load must finish
            // within SceneLoadTimeOut seconds of real time.
            yield return new WaitForSecondsRealtime(SceneLoadTimeOut);
            
            Assert.That(sceneIsLoaded, Is.True);
            // Reset so that the next assertion reflects only the bundle scene load.
            sceneIsLoaded = false;
            
            if (loadSceneManager.SceneIsReady(SceneNameInBundle))
            {
                loadSceneManager.LoadSceneAsync(SceneNameInBundle);
            }
            yield return new WaitForSecondsRealtime(SceneLoadTimeOut);
            
            // Expects exactly one lookup, made with the bundle scene's name.
            netResourcesManager.Received(1).GetSceneFromBundle(SceneNameInBundle);
            Assert.That(sceneIsLoaded, Is.True);
            Assert.That(sceneIsUnloaded, Is.True);
            Assert.That(eventDeletedOnSceneChange, Is.True);
            // Freed so that a rerun in the same session can load the bundle again.
            assetBundle.Unload(false);
            www.Dispose();
            yield return null;
        }
    }
}
