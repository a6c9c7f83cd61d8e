/*
 * Integration tests that load the InjectroTest scene through the base fixture and then use the
 * shared context to fetch scene beans and create prototypes beneath them. They check what far
 * lookups return, whether the context itself is injected, whether objects on an inactive
 * GameObject are injected, and how collections are injected. Each test must yield LoadScene before
 * touching context, because every bean it resolves comes from that scene. The beans are built as a
 * chain (scene bean, then a prototype created with it, then slaves created with the prototype),
 * and the later assertions depend on that chain.
 */
using System.Collections;
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration
{
    public class CommonResolveTests : BaseLoadSceneForTest
    {
        /// <summary>
        /// Every test here loads this scene through LoadScene.
        /// </summary>
        protected override string SceneName
        {
            get
            {
                return "InjectroTest";
            }
        }
        
        [UnityTest]
        public IEnumerator Rresolve_far_bean()
        {
            yield return LoadScene();
            var testBean = context.GetBean<TestBean>();
            var prototypeBean = context.CreatePrototype<PrototypeBean>(testBean);
            var slaveBean = context.CreatePrototype<SlaveBean>(prototypeBean, prototypeBean.transform);
            var sBeanSecond = context.CreatePrototype<SlaveBean2>(prototypeBean);
            var result = context.FarBean<SlaveBean2>(prototypeBean);
            var resultCollection = context.FarBeans<ISlaveBean>();
            Assert.That(slaveBean, Is.Not.Null);
            Assert.That(sBeanSecond, Is.Not.Null);
            Assert.That(sBeanSecond.DoWork(), Is.EqualTo("SlaveBean2.DoWork"));
            Assert.That(result, Is.EqualTo(slaveBean).Or.EqualTo(sBeanSecond));
            Assert.That(resultCollection, Has.Count.GreaterThan(1));
        }
        [UnityTest]
        public IEnumerator Far_resolve_null_or_empty_beans_without_exceptions()
        {
            yield return LoadScene();
            var result = context.FarBean<SlaveBean2>();
            var resultCollection = context.FarBeans<ISlaveBean>();
            Assert.That(result, Is.Null);
            Assert.That(resultCollection, Is.Empty);
        }

        [UnityTest]
        public IEnumerator Inejct_SceneContext_into_bean()
        {
            yield return LoadScene();
            var testBean = context.GetBean<TestBean>();
            var prototypeBean = context.CreatePrototype<PrototypeBean>(testBean);
            var slaveBean = context.CreatePrototype<SlaveBean>(prototypeBean);
            Assert.That(slaveBean, Is.Not.Null);
            Assert.That(slaveBean.DoWork(), Is.EqualTo("SlaveBean.DoWork"));
            Assert.That(slaveBean.context, Is.EqualTo(this.context));
        }

        [UnityTest]
        public IEnumerator Inejct_inactive_bean()
        {
            yield return LoadScene();
            // The cast assumes the Resources path resolves to a GameObject asset.
            var go = (GameObject)Resources.Load("InjectroTest/ProtoMaster", typeof(GameObject));
            var prototypeBean = context.CreatePrototypeFromPrefab<PrototypeBean>(go);
            Assert.That(prototypeBean, Is.Not.Null);
            // The test expects the field named beanOnInactiveGameObject to be injected when the
            // prototype is built from the prefab.
            Assert.That(prototypeBean.beanOnInactiveGameObject, Is.Not.Null);
        }

        [UnityTest]
        public IEnumerator Inejct_growing_collection()
        {
            yield return LoadScene();
            var bean = context.GetBean<CollectionInjectBean>();
            var protoBean = context.CreatePrototype<CollectionInjectProto>(bean);
            var slaveBean = context.CreatePrototype<CollectionInjectSlave>(protoBean);
            Assert.That(bean.arrayBeans, Is.EquivalentTo(new ICollectionInject[]{bean}));
            Assert.That(protoBean.arrayBeans, Is.EquivalentTo(new ICollectionInject[]{bean, protoBean}));
            Assert.That(slaveBean.arrayBeans, Is.EquivalentTo(new ICollectionInject[]{bean, protoBean, slaveBean}));
            Assert.That(bean.self, Is.SameAs(bean));
            Assert.That(protoBean.self, Is.SameAs(protoBean));
            Assert.That(slaveBean.self, Is.SameAs(slaveBean));
        }
    }
}
