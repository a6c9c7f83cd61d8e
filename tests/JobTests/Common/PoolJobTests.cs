/*
 * Checks the pool manager with a prefab made in code whose only component counts its Init and
 * DeInit calls. A copy handed out is active, placed and initialised. It can be returned only once,
 * and it is reused on the next request. It can also be returned after a delay measured in game
 * time.
 */
using System.Collections;
using Brarorix.Concept.Common.Pool;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Common
{
    public class PoolJobTests : JobTest
    {
        private class Counter : MonoBehaviour, IInitable
        {
            public int Inits;
            public int DeInits;

            public void Init() => Inits++;

            public void DeInit() => DeInits++;
        }

        [UnityTest]
        public IEnumerator C3_pool_hands_out_takes_back_and_reuses_copies()
        {
            yield return LoadComposed("InitScene");
            var pool = Global<IPoolManager>();
            var prefab = GameObject.CreatePrefab("Pooled", typeof(Counter));

            var copy = pool.GetFromPool(prefab.GetComponent<Counter>(), Vector3.up, Quaternion.identity);
            Assert.That(copy.gameObject.activeInHierarchy && copy.Inits == 1, Is.True);
            Assert.That(copy.transform.position, Is.EqualTo(Vector3.up));
            var calledBack = false;
            // The callback stores whether the object was still active when it ran, so the later
            // assert shows it runs before the object is turned off.
            pool.AddBeforeReturnEvent(copy.gameObject, returned => calledBack = copy.gameObject.activeSelf);

            Assert.That(pool.ReturnToPool(copy), Is.True);
            Assert.That(calledBack && copy.DeInits == 1 && !copy.gameObject.activeSelf, Is.True);
            // A copy that is already back in the pool cannot be returned again.
            Assert.That(pool.ReturnToPool(copy), Is.False);
            Assert.That(pool.GetFromPool(prefab), Is.SameAs(copy.gameObject));
            // The only free copy was just taken, so the pool makes a new one.
            Assert.That(pool.GetFromPool(prefab), Is.Not.SameAs(copy.gameObject));

            pool.ReturnToPoolWithDelay(copy, 1f);
            yield return new WaitForSeconds(0.5f);
            Assert.That(copy.gameObject.activeSelf, Is.True);
            // Game time moves 1/60 s per frame: after 0.5 s the copy is still out, and after the
            // full 1 s it is back.
            yield return new WaitForSeconds(0.5f);
            Assert.That(copy.gameObject.activeSelf, Is.False);
        }
    }
}
