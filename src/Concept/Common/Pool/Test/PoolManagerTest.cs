/*
 * Exercises the pool manager from a loaded test scene. Instances of one resource prefab are
 * requested as GameObjects and as components, with and without a pose, then returned at once or
 * after a delay, and a before-return callback is checked. FindObjectsOfType counts only active
 * objects, so each count shows how many pooled instances are live.
 */
using System.Collections;
using Brarorix.Injectro.Test.Integration;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Common.Pool.Test
{
    public class PoolManagerTest : BaseLoadSceneForTest
    {
        protected override string SceneName => "PoolManagerTestScene";

        [UnityTest]
        public IEnumerator Invoke_PoolManager_GetAndReturn()
        {
            // The scene must finish loading before the context is asked for the pool manager.
            yield return LoadScene();

            IPoolManager poolManager = context.GetBean<IPoolManager>();

            var prefab = Resources.Load<GameObject>("PoolTestPrefab");

            // Go Object return
            for (int i = 0; i < 5; i++)
            {
                poolManager.GetFromPool(prefab);
            }

            // Go Object return with specific position and rotation
            for (int i = 0; i < 5; i++)
            {
                poolManager.GetFromPool(prefab, Vector3.up, Quaternion.identity);
            }

            var checkerPrefab = prefab.GetComponent<PoolManagerTestChecker>();

            // Component return
            for (int i = 0; i < 5; i++)
            {
                poolManager.GetFromPool(checkerPrefab);
            }

            // Component return with specific position and rotation
            for (int i = 0; i < 5; i++)
            {
                poolManager.GetFromPool(checkerPrefab, Vector3.down, Quaternion.identity);
            }

            var checkerInstances = Object.FindObjectsOfType<PoolManagerTestChecker>();
            // Four loops of five requests each give 5 + 5 + 5 + 5 = 20 live instances, whichever
            // overload produced them.
            Assert.That(checkerInstances.Length, Is.EqualTo(20));
            foreach (var item in checkerInstances)
            {
                // Every instance must still hold the prefab's value of 5, so no instance carries a
                // changed field.
                Assert.That(item.TestInt, Is.EqualTo(5));
                poolManager.ReturnToPool(item);
            }
            // Zero after returning all 20 means each returned object is no longer active.
            Assert.That(Object.FindObjectsOfType<PoolManagerTestChecker>().Length, Is.EqualTo(0));

            var goInstance = poolManager.GetFromPool(prefab);
            var checkerInstance = poolManager.GetFromPool(checkerPrefab);
            // Two requests after everything was returned give two active instances again, so the
            // pool still serves requests after returns.
            Assert.That(Object.FindObjectsOfType<PoolManagerTestChecker>().Length, Is.EqualTo(2));
            poolManager.ReturnToPoolWithDelay(goInstance, 1.0f);
            poolManager.ReturnToPoolWithDelay(checkerInstance, 1.0f);

            // Waiting the same 1.0 s as the delay lets both delayed returns happen before the
            // final check.
            yield return new WaitForSeconds(1.0f);

            Assert.That(Object.FindObjectsOfType<PoolManagerTestChecker>().Length, Is.EqualTo(0));
        }

        [UnityTest]
        public IEnumerator Invoke_PoolManager_ReturnEvent()
        {
            yield return LoadScene();

            IPoolManager poolManager = context.GetBean<IPoolManager>();

            var prefab = Resources.Load<GameObject>("PoolTestPrefab");

            var checker = poolManager.GetFromPool(prefab).GetComponent<PoolManagerTestChecker>();

            Assert.That(checker.TestInt, Is.EqualTo(5));

            // The callback is registered on the checker's GameObject and sets TestInt to 10.
            poolManager.AddBeforeReturnEvent(checker.gameObject, (poolingObject) => { checker.TestInt = 10; });

            poolManager.ReturnToPool(checker);

            // The check comes right after ReturnToPool with no yield, which shows the callback
            // runs during the return call itself.
            Assert.That(checker.TestInt, Is.EqualTo(10));
        }
    }
}
