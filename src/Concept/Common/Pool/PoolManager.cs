/*
 * Keeps reusable copies of prefabs. Take pops a free copy of the prefab, or makes a new one when
 * none is left, then places it and calls Init on each IInitable in it. ReturnToPool runs the
 * copy's one-shot before-return callback, calls DeInit, deactivates the copy and pushes it back on
 * its prefab's stack. prefabOfCopy links each copy to its prefab so a return finds the right
 * stack, and Free creates those stacks on first use. Delayed returns are stored with a due time
 * and passed to ReturnToPool from Update, and InitPoolingPrefab fills a stack ahead of use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Common.Pool
{
    /// <summary>
    /// Hands out copies of prefabs and takes them back inactive for reuse. Before-return callbacks
    /// run inside ReturnToPool; IInitable components are set up on get and torn down on return.
    /// </summary>
    [Singleton]
    public class PoolManager : MonoBehaviour, IPoolManager
    {
        /// <summary>
        /// Free copies per prefab, last returned on top; a prefab gets its stack only when Free is
        /// first called for it.
        /// </summary>
        private readonly Dictionary<GameObject, Stack<GameObject>> freeCopies = new Dictionary<GameObject, Stack<GameObject>>();
        /// <summary>
        /// Maps each copy ever made here to its prefab; ReturnToPool uses it to tell pooled copies
        /// from other objects.
        /// </summary>
        private readonly Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();
        /// <summary>
        /// One callback per copy: AddBeforeReturnEvent replaces any earlier one, and ReturnToPool
        /// removes it before calling it, so it fires for one return only.
        /// </summary>
        private readonly Dictionary<GameObject, Action<GameObject>> beforeReturnEvents = new Dictionary<GameObject, Action<GameObject>>();
        /// <summary>
        /// Copy paired with an absolute due time taken from Time.time; a list, so one copy can have
        /// several entries, and all of them are dropped when it returns.
        /// </summary>
        private readonly List<KeyValuePair<GameObject, float>> delayedReturns = new List<KeyValuePair<GameObject, float>>();

        public GameObject GetFromPool(GameObject prefab)
        {
            // The copy is placed where the prefab's own transform sits.
            return Take(prefab, prefab.transform.position, prefab.transform.rotation);
        }

        public GameObject GetFromPool(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return Take(prefab, position, rotation);
        }

        public T GetFromPool<T>(T prefab) where T : Component
        {
            // The copy is an instance of prefab.gameObject, so it carries a component of the same
            // type T.
            return GetFromPool(prefab.gameObject).GetComponent<T>();
        }

        public T GetFromPool<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
        {
            return GetFromPool(prefab.gameObject, position, rotation).GetComponent<T>();
        }

        /// <summary>
        /// Puts a copy back: its before-return callback runs first, then it is torn down and
        /// deactivated. False for an object the pool did not hand out.
        /// </summary>
        public bool ReturnToPool(GameObject poolingObject)
        {
            // Rejects null, objects this pool never made, and copies already on the free stack, so
            // a double return cannot push one copy twice.
            if (poolingObject == null || !prefabOfCopy.TryGetValue(poolingObject, out var prefab) || Free(prefab).Contains(poolingObject))
            {
                return false;
            }

            // Clears pending delayed returns, so a copy returned early and taken again is not
            // pulled back later: ReturnToPoolWithDelay(x, 5), then ReturnToPool(x) at 1s and a get
            // at 2s would otherwise lose x at 5s.
            delayedReturns.RemoveAll(r => r.Key == poolingObject);
            if (beforeReturnEvents.TryGetValue(poolingObject, out var beforeReturn))
            {
                // Removed before the call, so a callback registered for one use is not run again
                // on the next return.
                beforeReturnEvents.Remove(poolingObject);
                beforeReturn(poolingObject);
            }

            // true includes inactive children, so components on disabled parts are torn down too.
            foreach (var initable in poolingObject.GetComponentsInChildren<IInitable>(true))
            {
                initable.DeInit();
            }

            // Deactivated after DeInit, so teardown runs while the object is still active.
            poolingObject.SetActive(false);
            Free(prefab).Push(poolingObject);
            return true;
        }

        public bool ReturnToPool<T>(T poolingObject) where T : Component
        {
            return ReturnToPool(poolingObject.gameObject);
        }

        public void ReturnToPoolWithDelay(GameObject poolingObject, float delay)
        {
            // Only the due time is stored here; the object is checked when Update hands it to
            // ReturnToPool.
            delayedReturns.Add(new KeyValuePair<GameObject, float>(poolingObject, Time.time + delay));
        }

        public void ReturnToPoolWithDelay<T>(T poolingObject, float delay) where T : Component
        {
            ReturnToPoolWithDelay(poolingObject.gameObject, delay);
        }

        /// <summary>
        /// Makes count inactive copies ahead of use.
        /// </summary>
        public void InitPoolingPrefab(GameObject prefab, int count)
        {
            for (int i = 0; i < count; i++)
            {
                var copy = Instantiate(prefab);
                copy.SetActive(false);
                prefabOfCopy[copy] = prefab;
                Free(prefab).Push(copy);
            }
        }

        public void AddBeforeReturnEvent(GameObject poolingObject, Action<GameObject> beforeReturn)
        {
            beforeReturnEvents[poolingObject] = beforeReturn;
        }

        private void Update()
        {
            // ToList takes a snapshot, because ReturnToPool removes entries from delayedReturns
            // while this loop runs.
            foreach (var due in delayedReturns.Where(r => r.Value <= Time.time).ToList())
            {
                ReturnToPool(due.Key);
            }
        }

        private GameObject Take(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            var free = Free(prefab);
            // Copies that went down with their scene are gone for good.
            while (free.Count > 0 && free.Peek() == null)
            {
                // Unity's == null is true for destroyed objects, so such entries are discarded
                // instead of being handed out.
                free.Pop();
            }

            GameObject copy;
            if (free.Count > 0)
            {
                copy = free.Pop();
                copy.transform.position = position;
                copy.transform.rotation = rotation;
                copy.SetActive(true);
            }
            else
            {
                copy = Instantiate(prefab, position, rotation);
                // Only new instances are recorded; popped copies are already in the map.
                prefabOfCopy[copy] = prefab;
            }

            // Init runs on every get, whether the copy was reused or just made.
            foreach (var initable in copy.GetComponentsInChildren<IInitable>(true))
            {
                initable.Init();
            }

            return copy;
        }

        private Stack<GameObject> Free(GameObject prefab)
        {
            if (!freeCopies.TryGetValue(prefab, out var free))
            {
                freeCopies[prefab] = free = new Stack<GameObject>();
            }

            return free;
        }
    }
}
