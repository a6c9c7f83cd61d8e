/*
 * Exercises the Injectro container through real scene loads. Each test registers a scene name with
 * a builder that adds a context and bean components, loads the scene, and checks what was
 * injected. The tests cover injection into fields, arrays and collections; post-resolve and Start
 * order; an inject loop reported as an error; a global context that survives scene changes; pooled
 * prototypes; loss notices for returned slaves; and mocks that take the place of beans. Mocks are
 * added before the load, and teardown clears them.
 */
using System.Collections;
using System.Linq;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test;
using Brarorix.Injectro.Test.Dependency.GlobalBeanIgnore;
using Brarorix.Injectro.Test.Dependency.InjectLoop;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Injectro.Test.SingletonAnnotation;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Injectro
{
    public class InjectroJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator I1_scene_context_injects_and_post_resolves_before_start()
        {
            // Some beans are children of the context and some sit at the scene root. The
            // assertions below expect OnSceneBean and SaBean at the root to resolve, while
            // OnSceneBean2 does not.
            SceneRegistry.Register("I1", () =>
            {
                var context = Add<SceneContext>();
                Add<TestBean>(context.transform);
                Add<TestBeanTwo>(context.transform);
                Add<TestBeanTwo>(context.transform);
                Add<InkoveOrderBean>(context.transform);
                // The object is deactivated at build time, yet the bean is still resolved and
                // injected below.
                Add<SingletonBeanWithInjects>().gameObject.SetActive(false);
                Add<OnSceneBean>();
                Add<InsideBean>();
                Add<SaBean>();
                Add<OnSceneBean2>();
            });
            yield return Load("I1");
            // One frame past the load lets Start run, which startInvoke counts.
            yield return null;

            var context = SceneContext.Instance;
            var withInjects = context.GetBean<SingletonBeanWithInjects>();
            Assert.That(withInjects.TestBean, Is.SameAs(context.GetBean<ITestBean>()));
            // Two TestBeanTwo objects were added, so the array holds both.
            Assert.That(withInjects.TestBeanTwoArray, Has.Length.EqualTo(2));
            Assert.That(withInjects.TestBeanTwoCollection, Is.EquivalentTo(context.GetBeans<ITestBeanTwo>()));
            var ordered = context.GetBean<InkoveOrderBean>();
            Assert.That(ordered.PrivateAttrBeanInject, Is.Not.Null);
            Assert.That(ordered.startInvoke, Is.EqualTo(1));
            Assert.That(context.GetBean<ISaBean>().GetBean(), Is.SameAs(context.GetBean<OnSceneBean>().insideBean));
            Assert.Throws<NoSuchBeanException>(() => context.GetBean<OnSceneBean2>());
        }

        [UnityTest]
        public IEnumerator Post_resolve_loop_is_skipped_with_an_error()
        {
            SceneRegistry.Register("Loop", () =>
            {
                var context = Add<SceneContext>();
                Add<InjectLoopBean1>(context.transform);
                Add<InjectLoopBean2>(context.transform);
                Add<InjectLoopBean3>(context.transform);
            });
            // The expected error is declared before the load. The message names each looping bean
            // with its type's full name, in the order the beans were added, and the test fails if
            // it is not logged.
            LogAssert.Expect(LogType.Error, "Can not post resolve beans: [InjectLoopBean1 (" + typeof(InjectLoopBean1).FullName +
                                            "),InjectLoopBean2 (" + typeof(InjectLoopBean2).FullName + "),InjectLoopBean3 (" +
                                            typeof(InjectLoopBean3).FullName + ")].\nInjects loop found.");
            // Passing means the load still completes, with the looping beans skipped.
            yield return Load("Loop");
        }

        [UnityTest]
        public IEnumerator I2_global_context_loads_first_and_outlives_scene_changes()
        {
            SceneRegistry.Register("Global", () =>
            {
                var context = Add<GlobalContext>();
                Add<GlobalBean>(context.transform);
                Add<GlobalBean2>(context.transform);
            });
            SceneRegistry.Register("Local", () =>
            {
                var context = Add<SceneContext>();
                // Naming the global scene makes loading Local load Global first, so Local's beans
                // can be injected with the global beans.
                context.GlobalContextSceneName = "Global";
                Add<SceneBean>(context.transform);
            });
            yield return Load("Local");
            Assert.That(SceneContext.Instance.GetBean<SceneBean>().Postresolved, Is.True);
            var globalBean = (GlobalBean) SceneContext.Instance.GetBean<IGlobalBean>();
            Assert.That(globalBean.globalBean2, Is.Not.Null);

            // Global is loaded again additively and Local is reloaded. The earlier GlobalBean
            // instance must survive both loads (Unity's bool check is false for a destroyed
            // object) and still be the one the global context serves.
            yield return Load("Global", LoadSceneMode.Additive);
            yield return Load("Local");
            Assert.True(globalBean);
            Assert.That(GlobalContext.Instance.GetBean<IGlobalBean>(), Is.SameAs(globalBean));
            Assert.Throws<NoSuchBeanException>(() => GlobalContext.Instance.GetBean<SceneBean>());
        }

        [UnityTest]
        public IEnumerator I3_prototypes_are_created_returned_and_reused()
        {
            var prefab = GameObject.CreatePrefab("Proto", typeof(PrototypeBean), typeof(HierarchyBean));
            var inactive = new GameObject("Inactive", typeof(PrototypeBean2));
            // A child made inactive in the prefab checks that beans on inactive objects are
            // post-resolved too.
            inactive.transform.SetParent(prefab.transform);
            inactive.SetActive(false);
            SceneRegistry.Register("I3", () =>
            {
                var context = Add<SceneContext>();
                context.Prototypes.Add(prefab);
                Add<TestBean>(context.transform);
            });
            yield return Load("I3");
            var sceneContext = SceneContext.Instance;

            var proto = sceneContext.CreatePrototype<IProtoOne>(sceneContext.GetBean<TestBean>());
            var bean = (PrototypeBean) proto;
            Assert.That(bean.HierarchyBean.DoWork(), Is.EqualTo("HierarchyBean.DoWork"));
            Assert.That(bean.beanOnInactiveGameObject.PostResolvedInvokeCount, Is.EqualTo(1));
            // PrefabOf maps the instance's own object back to the prefab it was made from.
            Assert.That(sceneContext.PrefabOf(sceneContext.GetOwnGameObject(bean)), Is.SameAs(prefab));

            // Returning runs PreReturned once, deactivates the object and removes it from lookup,
            // so FarBean finds none.
            sceneContext.ReturnBean(bean);
            Assert.That(bean.PreReturnedInvokeCount, Is.EqualTo(1));
            Assert.That(bean.gameObject.activeSelf, Is.False);
            Assert.That(sceneContext.FarBean<PrototypeBean>(), Is.Null);

            // Asking by the abstract base type hands back the same pooled instance, and
            // post-resolve runs on it a second time.
            Assert.That(sceneContext.CreatePrototype<AbstractPrototypeBean>(), Is.SameAs(bean));
            Assert.That(bean.beanOnInactiveGameObject.PostResolvedInvokeCount, Is.EqualTo(2));
        }

        [UnityTest]
        public IEnumerator Returning_a_prototype_returns_its_slaves_and_tells_a_watcher_once()
        {
            // Added as a mock, the substitute stands in for the processor, so the loss notices can
            // be counted.
            var processor = Substitute.For<IKnowALossProcessor>();
            Mocks.Add(processor);
            SceneRegistry.Register("Loss", () =>
            {
                var context = Add<SceneContext>();
                context.Prototypes.Add(GameObject.CreatePrefab("Proto", typeof(PrototypeBean), typeof(PrototypeBean2)));
                context.Prototypes.Add(GameObject.CreatePrefab("Slave", typeof(SlaveBean)));
                Add<KnowALossBean>(context.transform);
            });
            yield return Load("Loss");
            var context = SceneContext.Instance;
            var watcher = context.GetBean<KnowALossBean>();
            var proto = context.CreatePrototype<PrototypeBean>(watcher);
            // The slave is created with proto passed in and placed under proto's transform;
            // FarBeans from the watcher reaches it through proto.
            var slave = context.CreatePrototype<SlaveBean>(proto, proto.transform);
            Assert.That(context.FarBeans<ISlaveBean>(watcher), Is.EquivalentTo(new[] {slave}));
            // The watcher is registered for the slave's loss before any return.
            context.MakeBeanKnowALoss(watcher, slave);

            context.ReturnBean(proto);
            context.CreatePrototype<SlaveBean>(context.CreatePrototype<PrototypeBean>(watcher));
            // Proto is returned twice, with a fresh create in between, yet the processor must be
            // told about the slave exactly once.
            context.ReturnBean(proto);

            Assert.That(slave.gameObject.activeInHierarchy, Is.False);
            processor.Received(1).KnowALoss(slave.gameObject, slave);
        }

        [UnityTest]
        public IEnumerator I4_mocks_override_beans_in_the_order_added()
        {
            var mock1 = Substitute.For<IMockedBean>();
            var mock2 = Substitute.For<IMockedBean>();
            // Two mocks are added for one type. The test expects the first one added to receive
            // two DoWork calls from MocksBeanTest and the second one call, so the order of adding
            // decides which mock gets which call.
            Mocks.Add<IMockedBean>(mock1);
            Mocks.Add<IMockedBean>(mock2);
            var testBean = Substitute.For<ITestBean>();
            Mocks.Add(testBean);
            SceneRegistry.Register("I4", () =>
            {
                var context = Add<SceneContext>();
                Add<TestBean>(context.transform);
                Add<MocksBeanTest>(context.transform);
            });
            yield return Load("I4");
            mock1.Received(2).DoWork();
            mock2.Received(1).DoWork();
            // A mock added for an interface replaces the scene's TestBean bean.
            Assert.That(SceneContext.Instance.GetBean<ITestBean>(), Is.SameAs(testBean));
        }
    }
}
