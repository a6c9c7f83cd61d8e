/*
 * Ignored benchmark that times 1000 create-and-return cycles of a pooled prototype against 1000
 * Instantiate and DestroyImmediate cycles of its prefab, and asserts that the pooled path takes
 * less total time.
 */
using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Injectro.Test.Integration
{
    public class PerformanceTest : BaseLoadSceneForTest
    {
        protected override string SceneName => @"InjectroTest";

        [UnityTest]
        [Ignore("Performance should be increased")]
        public IEnumerator Compare_preformance_with_Instantiate()
        {
            yield return LoadScene();

            var testBean = context.GetBean<TestBean>();
            
            var proto = context.CreatePrototype<IProtoOne>(testBean);
            
            var go = context.GetOwnGameObject(proto);

            var prefab = context.PrefabOf(go);
            
            // This first create and return happen before the timer starts, so the prefab lookup
            // stays outside the measured loop.
            context.ReturnBean(proto);

            float time = Time.realtimeSinceStartup;
            
            float count = 1000;

            for (int i = 0; i < count; i++)
            {
                proto = context.CreatePrototype<IProtoOne>(testBean);
                context.ReturnBean(proto);
            }

            // Scaling a total by prototypes / count gives seconds per cycle in units of 10^-5: a
            // 0.02 s total gives 0.02 * 100000 / 1000 = 2.000.
            int prototypes = 100000;

            float injectorTime = Time.realtimeSinceStartup - time;
            Debug.Log("Time per via Injector: " + string.Format("{0:0.000} * 10^-5", injectorTime * prototypes / count));

            time = Time.realtimeSinceStartup;

            for (int i = 0; i < count; i++)
            {
                GameObject created = Object.Instantiate(prefab);
                Object.DestroyImmediate(created);
            }

            float instanceTime = Time.realtimeSinceStartup - time;
            Debug.Log("Time per one via Instantiate: " + string.Format("{0:0.000} * 10^-5", instanceTime * prototypes / count));

            // Both totals cover the same count of cycles, so comparing them directly is fair.
            Assert.That(injectorTime, Is.LessThan(instanceTime));

            yield return null;
        }
    }
}
