/*
 * Loads two test scenes one after another, then checks that a SceneBean, which declares a
 * post-resolve dependency on GlobalBean, has already had PostResolved called once loading ends.
 * The test runs LoadScenes as a nested coroutine before querying the scene context. TearDown
 * removes every root GameObject so the next test starts from an empty hierarchy.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Dependency.GlobalBeanIgnore
{
    public class GlobalBeanIgnoreTest
    {
        private SceneContext context;
        private GlobalContext globalContext;

        /// <summary>
        /// Polls once per frame until each load completes, and reads the contexts only after the
        /// second scene is done.
        /// </summary>
        public IEnumerator LoadScenes()
        {
            var asyncOperation = SceneManager.LoadSceneAsync("GlobalBeanIgnoreTestScene1");
            while (!asyncOperation.isDone)
            {
                yield return null;
            }

            asyncOperation = SceneManager.LoadSceneAsync("GlobalBeanIgnoreTestScene2");

            while (!asyncOperation.isDone)
            {
                yield return null;
            }

            context = SceneContext.Instance;
            globalContext = GlobalContext.Instance;
        }

        [TearDown]
        public void DestroyEveryObject()
        {
            var objects = (GameObject[]) Object.FindObjectsOfType(typeof(GameObject));
            var count = 0;
            foreach (var gameObject in objects)
            {
                // Only root objects are destroyed, and their children go with them.
                if (null != gameObject && null == gameObject.transform.parent)
                {
                    Object.DestroyImmediate(gameObject);
                    count++;
                }
            }

            Debug.LogFormat("{0} objects destroyed", count);
        }

        [UnityTest]
        public IEnumerator Ignore_global_bean()
        {
            yield return LoadScenes();

            var bean = context.GetBean<SceneBean>();
            Assert.IsTrue(bean.Postresolved);
            yield return null;
        }
    }
}
