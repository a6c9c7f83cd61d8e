/*
 * Integration tests that create prototype beans through the context after the InjectroTest scene
 * has loaded. They resolve a prototype by interface, by concrete class and by abstract base, place
 * it under a parent transform, and build it from prefabs loaded from Resources. Most tests fetch a
 * scene bean first and pass it as the parent to CreatePrototype, while the prefab tests call
 * CreatePrototypeFromPrefab with the prefab directly. The DoWork strings returned by the created
 * beans confirm which concrete type was built.
 */
using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration
{
    
    public class CreatePrototypeBean : BaseLoadSceneForTest
    {
        protected override string SceneName
        {
            get
            {
                return "InjectroTest";
            }
        }

        [UnityTest]
        public IEnumerator By_interface()
        {
            yield return LoadScene();
            var testBean = context.GetBean<TestBean>();
            var prototypeBean = context.CreatePrototype<IProtoOne>(testBean);
            Assert.That(prototypeBean, Is.Not.Null);
            Assert.That(prototypeBean.DoWork(), Is.EqualTo("PrototypeBean.DoWork"));
        }

        [UnityTest]
        public IEnumerator By_class_with_injected_bean_from_hierarchy()
        {
            yield return LoadScene();
            var testBean = context.GetBean<TestBean>();
            var prototypeBean = context.CreatePrototype<PrototypeBean>(testBean);
            Assert.That(prototypeBean, Is.Not.Null);
            Assert.That(prototypeBean.DoWork(), Is.EqualTo("PrototypeBean.DoWork"));
            Assert.That(prototypeBean.HierarchyBean, Is.Not.Null);
            Assert.That(prototypeBean.HierarchyBean.DoWork(), Is.EqualTo("HierarchyBean.DoWork"));
        }

        [UnityTest]
        public IEnumerator By_base_abstract_class()
        {
            yield return LoadScene();
            var testBean = context.GetBean<TestBean>();
            var prototypeBean = context.CreatePrototype<AbstractPrototypeBean>(testBean);
            Assert.That(prototypeBean, Is.Not.Null);
            Assert.That(prototypeBean.DoWork(), Is.EqualTo("PrototypeBean.DoWork"));
        }

        [UnityTest]
        public IEnumerator Slave_and_check_transform_parent()
        {
            yield return LoadScene();
            var testBean = context.GetBean<TestBean>();
            var prototypeBean = context.CreatePrototype<PrototypeBean>(testBean);
            var slave = context.CreatePrototype<SlaveBean>(prototypeBean, prototypeBean.transform);
            Assert.That(slave, Is.Not.Null);
            Assert.That(slave.DoWork(), Is.EqualTo("SlaveBean.DoWork"));
            Assert.That(slave.transform.parent, Is.EqualTo(prototypeBean.transform));
        }

        [UnityTest]
        public IEnumerator From_unregistred_prefab()
        {
            yield return LoadScene();
            var prefab = (GameObject)Resources.Load("InjectroTest/ProtoSlave3", typeof(GameObject));
            var prototypeBean = context.CreatePrototypeFromPrefab<SlaveBean3>(prefab);
            Assert.That(prototypeBean, Is.Not.Null);
            Assert.That(prototypeBean.DoWork(), Is.EqualTo("SlaveBean3.DoWork"));
        }

        [UnityTest]
        public IEnumerator Which_has_duplicate_but_resolve_by_specific_prefab()
        {
            yield return LoadScene();
            var testBean = context.GetBean<TestBeanTwo>();

            var prefab = (GameObject)Resources.Load("InjectroTest/ProtoSlave3", typeof(GameObject));
            var notRegisteredInContextSlaveBean = context.CreatePrototypeFromPrefab<SlaveBean3>(prefab); 
            
            var registeredInTestBeanSlaveBean = 
                context.CreatePrototypeFromPrefab<SlaveBean3>(testBean.PrefabWithSlaveBean3);
            
            Assert.That(registeredInTestBeanSlaveBean, Is.Not.Null);
            Assert.That(registeredInTestBeanSlaveBean, Is.Not.EqualTo(notRegisteredInContextSlaveBean));
        }
    }
}
