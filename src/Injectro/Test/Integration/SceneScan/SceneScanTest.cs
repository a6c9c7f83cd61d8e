/*
 * Loads a scene and checks that InsideBean, OnSceneBean and ISaBean point at one another through
 * their fields, using the very instances context returns. It also checks that both scene
 * components are active and enabled. A second test expects NoSuchBeanException for OnSceneBean2.
 */
using System.Collections;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.SingletonAnnotation;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration.SceneScan
{
    public class SceneScanTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "SceneScanTest";

        [UnityTest]
        public IEnumerator Inject_scanned_bean()
        {
            yield return LoadScene();
            // The cast assumes the registered IInsideBean is an InsideBean; any other type throws
            // InvalidCastException before the asserts run.
            var insideBean = (InsideBean) context.GetBean<IInsideBean>();
            var saBean = context.GetBean<ISaBean>();
            var onSceneBean = context.GetBean<OnSceneBean>();
            Assert.That(saBean.GetBean(), Is.Not.Null);
            Assert.That(saBean.GetBean(), Is.EqualTo(insideBean));
            Assert.That(insideBean.onSceneBean, Is.Not.Null);
            Assert.That(insideBean.onSceneBean, Is.EqualTo(onSceneBean));
            Assert.That(insideBean.saBean, Is.Not.Null);
            Assert.That(insideBean.saBean, Is.EqualTo(saBean));
            Assert.True(insideBean.isActiveAndEnabled);
            Assert.That(onSceneBean.insideBean, Is.Not.Null);
            Assert.That(onSceneBean.insideBean, Is.EqualTo(insideBean));
            Assert.That(onSceneBean.saBean, Is.Not.Null);
            Assert.That(onSceneBean.saBean, Is.EqualTo(saBean));
            Assert.True(onSceneBean.isActiveAndEnabled);
        }
        
        [UnityTest]
        public IEnumerator Try_bean_without_singleton_attribute()
        {
            yield return LoadScene();
            // A missing bean is reported by throwing rather than by returning null.
            Assert.Throws<NoSuchBeanException>(() =>
            {
                context.GetBean<OnSceneBean2>();
            });
        }
    }
}
