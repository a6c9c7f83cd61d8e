/*
 * Integration tests that load two scenes in a row and then resolve beans through a scene context
 * and a global context. Each test first runs LoadScenes, which stores SceneContext.Instance and
 * GlobalContext.Instance in fields. The tests then get or create beans and check two things: that
 * the reference is set, and, through Unity's implicit bool conversion, that the underlying object
 * has not been destroyed. After every test the TearDown destroys the root GameObjects, so the next
 * test starts without the scenes' objects.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.GlobalContextTest
{
    public class GlobalContextTest
    {
        private SceneContext context;
        private GlobalContext globalContext;

        public GlobalContextTest()
        {
            
        }

        /// <summary>
        /// Loads the two scenes one after the other in the default single mode, so the second scene
        /// replaces the first, and polls each load once per frame until it is done. The context
        /// fields are read only after both loads finish, so a test must yield on this method before
        /// it uses them.
        /// </summary>
        public IEnumerator LoadScenes()
        {
            var sceneLoading = SceneManager.LoadSceneAsync("GlobalContextTestScene");
            while (!sceneLoading.isDone)
            {
                yield return null;
            }
            sceneLoading = SceneManager.LoadSceneAsync("GlobalContextTestScene2");
            while (!sceneLoading.isDone)
            {
                yield return null;
            }

            context = SceneContext.Instance;
            globalContext = GlobalContext.Instance;
        }

        [TearDown]
        public void DestroyEveryObject()
        {
            var objects = Object.FindObjectsOfType<GameObject>();
            int count = 0;
            foreach (var go in objects)
            {
                // Only root objects are destroyed, because destroying a root also destroys its
                // children. The null check uses Unity's equality, so it skips entries that are
                // already destroyed.
                if (null != go && go.transform.parent == null)
                {
                    Object.DestroyImmediate(go);
                    count++;
                }
            }

            Debug.LogFormat("{0} objects destroyed", count);
        }

        [UnityTest]
        public IEnumerator Resolve_global_beans_from_scene_context()
        {
            yield return LoadScenes();
            // The global bean is requested through the scene context, so this test expects the
            // scene context to reach beans that belong to the global context.
            var globalBean = context.GetBean<IGlobalBean>();
            var onSceneBean = context.GetBean<Test.SingletonAnnotation.IOnSceneBean>();
            var prototypeBean3 = context.CreatePrototype<IPrototypeBean3>();
            var prototypeBean = (PrototypeBean3) prototypeBean3;
            
            Assert.That(globalBean.DoWork(), Is.EqualTo("GlobalBean.DoWork"));
            Assert.That(((GlobalBean) globalBean).globalBean2, Is.Not.Null);
            // Is.Not.Null only checks the C# reference. Casting to a Unity object and asserting
            // true also checks that the native object still exists.
            Assert.True(((GlobalBean)globalBean));
            Assert.True((MonoBehaviour) ((GlobalBean)globalBean).globalBean2);
            
            Assert.That(onSceneBean, Is.Not.Null);
            var onSceneBeanChecked = (Test.SingletonAnnotation.OnSceneBean) onSceneBean;
            Assert.That(onSceneBeanChecked.insideBean, Is.Not.Null);
            Assert.That(onSceneBeanChecked.saBean, Is.Not.Null);
            
            Assert.That(prototypeBean3.DoWork(), Is.EqualTo("PrototypeBean3.DoWork"));
            Assert.That(prototypeBean.globalBean, Is.Not.Null);
            Assert.True((MonoBehaviour) prototypeBean.globalBean);
            Assert.That(prototypeBean.singletonBean, Is.Not.Null);
            yield return null;
        }

        [UnityTest]
        public IEnumerator Resolve_global_beans_from_global_context()
        {
            yield return LoadScenes();
            var globalPrototypeBean = (GlobalPrototypeBean) globalContext.CreatePrototype<IGlobalPrototypeBean>();
            Assert.That(globalPrototypeBean.DoWork(), Is.EqualTo("GlobalPrototypeBean.DoWork"));
            Assert.That(globalPrototypeBean.globalBean2, Is.Not.Null);
            yield return null;
        }
        
        [UnityTest]
        public IEnumerator Global_proto_exist_after_scene_change()
        {
            yield return LoadScenes();
            var globalPrototypeBean1 = globalContext.CreatePrototype<IGlobalPrototypeBean>();
            var globalPrototypeBean = (GlobalPrototypeBean) globalContext.CreatePrototype<IGlobalPrototypeBean>();
            Assert.That(globalPrototypeBean, Is.Not.Null);
            Assert.True(globalPrototypeBean);
            
            var sceneLoading = SceneManager.LoadSceneAsync("Empty");
            while (!sceneLoading.isDone)
            {
                yield return null;
            }
            
            // Loading Empty in single mode unloads the earlier scenes, so these checks pass only
            // if the global prototype outlives them.
            Assert.That(globalPrototypeBean, Is.Not.Null);
            Assert.True(globalPrototypeBean);
            yield return null;
        }

        [UnityTest]
        public IEnumerator Inejct_global_context_into_bean()
        {
            yield return LoadScenes();
            var globalPrototypeBean = (GlobalPrototypeBean) globalContext.CreatePrototype<IGlobalPrototypeBean>();
            // The prototype's context field is expected to hold the global context that created
            // it, not the scene context.
            Assert.That(globalPrototypeBean.context, Is.EqualTo(globalContext));
            Assert.That(globalPrototypeBean.DoWork(), Is.EqualTo("GlobalPrototypeBean.DoWork"));
            Assert.That(globalPrototypeBean.globalBean2, Is.Not.Null);
            Assert.True((MonoBehaviour) globalPrototypeBean.globalBean2);
            yield return null;
        }
    }
}
