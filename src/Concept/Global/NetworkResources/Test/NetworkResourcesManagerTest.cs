/*
 * Play-mode tests that open a scene whose global context provides the network resources manager
 * and poll it until a test bundle is downloaded. They then check a prefab from a content bundle, a
 * scene from a scene bundle, and the clearing of the download folder. Each test waits up to a
 * nominal 20 seconds. The teardowns destroy root objects and unload every asset bundle.
 */
using Brarorix.Injectro.Core;
using NUnit.Framework;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using Is = NUnit.Framework.Is;

namespace Brarorix.Concept.Global.NetworkResources.Test
{
    public class NetworkResourcesManagerTest
    {
        private const string SceneName = "NetworkResourcesManagerTestScene";
        /// <summary>
        /// Set again after each scene load, because the context instance is read from the scene
        /// just opened.
        /// </summary>
        private GlobalContext globalContext;

        /// <summary>
        /// Yielding the AsyncOperation waits until the scene has finished loading before the
        /// context is read.
        /// </summary>
        public IEnumerator LoadScene(string name)
        {
            AsyncOperation operation = SceneManager.LoadSceneAsync(name);
            yield return operation;
            globalContext = GlobalContext.Instance;
        }

        [UnityTest]
        public IEnumerator Invoke_NetworkResourcesManager_LoadObjectFromBundle()
        {
            yield return LoadScene(SceneName);
            INetworkResourcesManager networkResourcesManager = globalContext.GetBean<INetworkResourcesManager>();

            // The first status call also starts the download, so the loop below only polls.
            if (!networkResourcesManager.GetContentBundleDownloadedStatus("Test"))
            {
                float timer = 0;
                while (!networkResourcesManager.GetContentBundleDownloadedStatus("Test"))
                {
                    // The timer adds the nominal wait on each pass, so 20 means about 200 polls
                    // rather than measured time.
                    timer += 0.1f;
                    if (timer > 20)
                    {
                        throw new Exception("Time out!");
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // This returns null only when the bundle is not downloaded, which the loop rules out;
            // the asserts then check that the instantiated copy's field values, method and object
            // link survived bundling.
            GameObject testPrefab = networkResourcesManager.GetObjectFromBundle<GameObject>("Test", "TestPrefab");
            Assert.That(testPrefab, Is.Not.EqualTo(null));
            GameObject.Instantiate(testPrefab);

            NetworkResourcesTestChecker checker = UnityEngine.Object.FindObjectOfType<NetworkResourcesTestChecker>();
            Assert.That(checker, Is.Not.EqualTo(null));
            Assert.That(checker.TestInt, Is.EqualTo(10));
            Assert.That(checker.GetInt(), Is.EqualTo(10));
            Assert.That(checker.TestString, Is.EqualTo("Test"));
            Assert.That(checker.TestGameObjectLink.name, Is.EqualTo("GameObjectTestLink"));
        }

        [UnityTest]
        public IEnumerator Invoke_NetworkResourcesManager_LoadSceneFromBundle()
        {
            yield return LoadScene(SceneName);
            INetworkResourcesManager networkResourcesManager = globalContext.GetBean<INetworkResourcesManager>();

            if (!networkResourcesManager.GetSceneBundleDownloadedStatus("TestSceneBundle"))
            {
                float timer = 0;
                while (!networkResourcesManager.GetSceneBundleDownloadedStatus("TestSceneBundle"))
                {
                    timer += 0.1f;
                    if (timer > 20)
                    {
                        throw new Exception("Time out!");
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // Opening the returned scene path triggers the manager's SceneLoad, which releases the
            // bundles it held for that scene.
            string loadScene = networkResourcesManager.GetSceneFromBundle("TestSceneBundle");
            yield return LoadScene(loadScene);

            Assert.That(GameObject.Find("TestObjectOnScene"), Is.Not.EqualTo(null));

            NetworkResourcesTestChecker[] checkers = UnityEngine.Object.FindObjectsOfType<NetworkResourcesTestChecker>();
            // The expected count is the number of checker objects the bundled test scene holds.
            Assert.That(checkers.Length, Is.EqualTo(4));

            foreach (var checker in checkers)
            {
                Assert.That(checker, Is.Not.EqualTo(null));
                Assert.That(checker.TestInt, Is.EqualTo(10));
                Assert.That(checker.TestString, Is.EqualTo("Test"));
                Assert.That(checker.TestGameObjectLink.name, Is.EqualTo("GameObjectTestLink"));
            }
        }

        [UnityTest]
        public IEnumerator Invoke_NetworkResourcesManager_ClearBundles()
        {
            yield return LoadScene(SceneName);
            INetworkResourcesManager networkResourcesManager = globalContext.GetBean<INetworkResourcesManager>();

            if (!networkResourcesManager.GetContentBundleDownloadedStatus("Test"))
            {
                float timer = 0;
                while (!networkResourcesManager.GetContentBundleDownloadedStatus("Test"))
                {
                    timer += 0.1f;
                    if (timer > 20)
                    {
                        throw new Exception("Time out!");
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // Built with the same path the manager uses, so the test checks the folder directly.
            string bundleDirectory = $"{Application.persistentDataPath}/Bundles";
            Assert.That(Directory.Exists(bundleDirectory), Is.EqualTo(true));
            NetworkResourcesManager.ClearDownloadedBundles();
            Assert.That(Directory.Exists(bundleDirectory), Is.EqualTo(false));
        }

        [TearDown]
        public void DestroyEveryObject()
        {
            // Destroying only root objects also removes their children, so each hierarchy is
            // destroyed once.
            GameObject[] allObjects = GameObject.FindObjectsOfType<GameObject>();

            int destroyCount = 0;
            foreach (var gameObject in allObjects)
            {
                if (gameObject.transform.parent == null)
                {
                    GameObject.DestroyImmediate(gameObject);
                    destroyCount++;
                }
            }

            Debug.LogFormat("{0} objects destroyed", destroyCount);
        }

        [TearDown]
        public void UnloadAssetsBudnles()
        {
            // Passing true also destroys assets loaded from the bundles, so none of them survive
            // into the next test; downloaded files on disk are left alone, so a later test may
            // find its bundle already present.
            AssetBundle.UnloadAllAssetBundles(true);
        }
    }
}
