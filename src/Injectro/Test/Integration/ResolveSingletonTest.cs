/*
 * Integration tests that load a scene and then ask the shared context for singleton beans by
 * concrete class, by interface and as a collection, and check the fields the Inject attribute
 * filled on a bean. Each test yields on LoadScene before touching context, so every lookup runs
 * only after the scene has loaded. The collection cases expect several ITestBeanTwo beans that
 * answer DoWorkForTwo alike yet are not equal to one another.
 */
using System.Collections;
using System.Linq;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration
{
    public class ResolveSingletonTest : BaseLoadSceneForTest
    {
        /// <summary>
        /// The scene every test in this fixture loads; it must hold each bean the tests below look
        /// up.
        /// </summary>
        protected override string SceneName => "InjectroTest";

        [UnityTest]
        public IEnumerator By_class()
        {
            // The yield must come first, because each lookup below depends on the scene being
            // loaded.
            yield return LoadScene();
            var testBean = context.GetBean<TestBean>();
            Assert.That(testBean, Is.Not.Null);
            Assert.That(testBean.DoWork(), Is.EqualTo("DoWork"));
        }

        [UnityTest]
        public IEnumerator By_interface()
        {
            yield return LoadScene();
            var testBean = context.GetBean<ITestBean>();
            Assert.That(testBean, Is.Not.Null);
            Assert.That(testBean.DoWork2(), Is.EqualTo("DoWork2"));
        }

        [UnityTest]
        public IEnumerator By_ICollection()
        {
            yield return LoadScene();
            var beanCollection = context.GetBeans<ITestBeanTwo>();
            var testBean = beanCollection.ToArray();
            // The count must be exactly two, so a third ITestBeanTwo in the scene would fail this
            // test.
            Assert.That(testBean.Length, Is.EqualTo(2));
            Assert.That(testBean[0].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            Assert.That(testBean[1].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            // Unequal elements show GetBeans returned two separate beans rather than one bean
            // twice.
            Assert.That(testBean[0], Is.Not.EqualTo(testBean[1]));
        }

        [UnityTest]
        public IEnumerator With_injects_by_class()
        {
            yield return LoadScene();
            var bean = context.GetBean<SingletonBeanWithInjects>();
            Assert.That(bean, Is.Not.Null);
            Assert.That(bean.DoWork(), Is.EqualTo("singletonBeanWithInjects.DoWork"));
        }

        [UnityTest]
        public IEnumerator Via_Inject_Attr()
        {
            yield return LoadScene();
            var bean = context.GetBean<SingletonBeanWithInjects>();
            var testBean = bean.TestBean;
            var bean2 = bean.TestBeanByInterface;
            Assert.That(testBean, Is.Not.Null);
            Assert.That(testBean.DoWork(), Is.EqualTo("DoWork"));
            // A field injected by class and one injected by interface must be equal, so both
            // resolve to one singleton.
            Assert.That(testBean, Is.EqualTo(bean2));
        }

        [UnityTest]
        public IEnumerator By_array_via_InjectAttr()
        {
            yield return LoadScene();
            var bean = context.GetBean<SingletonBeanWithInjects>();
            var testBeanForTwoArray = bean.TestBeanTwoArray;
            // Only a lower bound is checked here, unlike the exact count of two in By_ICollection.
            Assert.That(testBeanForTwoArray, Has.Length.GreaterThan(1));
            Assert.That(testBeanForTwoArray[0], Is.Not.Null);
            Assert.That(testBeanForTwoArray[1], Is.Not.Null);
            Assert.That(testBeanForTwoArray[0].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            Assert.That(testBeanForTwoArray[1].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            Assert.That(testBeanForTwoArray[0], Is.Not.EqualTo(testBeanForTwoArray[1]));
        }

        [UnityTest]
        public IEnumerator By_ICollection_via_Inject_Attr()
        {
            yield return LoadScene();
            var bean = context.GetBean<SingletonBeanWithInjects>();
            // ToArray turns the injected collection into an array so its elements can be read by
            // index.
            var testBeanForTwoCollection = bean.TestBeanTwoCollection.ToArray();
            Assert.That(testBeanForTwoCollection, Has.Length.GreaterThan(1));
            Assert.That(testBeanForTwoCollection[0], Is.Not.Null);
            Assert.That(testBeanForTwoCollection[1], Is.Not.Null);
            Assert.That(testBeanForTwoCollection[0].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            Assert.That(testBeanForTwoCollection[1].DoWorkForTwo(), Is.EqualTo("DoWorkForTwo"));
            Assert.That(testBeanForTwoCollection[0], Is.Not.EqualTo(testBeanForTwoCollection[1]));
        }

        [UnityTest]
        public IEnumerator Within_private_field_in_base_class_via_inject()
        {
            yield return LoadScene();
            var inkoveOrderBean = context.GetBean<InkoveOrderBean>();
            Assert.That(inkoveOrderBean, Is.Not.Null);
            // A non-null value means injection reached the field behind this property after the
            // scene loaded.
            Assert.That(inkoveOrderBean.PrivateAttrBeanInject, Is.Not.Null);
        }
    }
}
