using System;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Common.Pool
{
    /// <summary>
    /// Keeps inactive copies of prefabs for reuse: Get hands out an active copy, Return puts one
    /// back.
    /// </summary>
    public interface IPoolManager : IBean
    {
        GameObject GetFromPool(GameObject prefab);
        GameObject GetFromPool(GameObject prefab, Vector3 position, Quaternion rotation);
        T GetFromPool<T>(T prefab) where T : Component;
        T GetFromPool<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component;
        bool ReturnToPool(GameObject poolingObject);
        bool ReturnToPool<T>(T poolingObject) where T : Component;
        void ReturnToPoolWithDelay(GameObject poolingObject, float delay);
        void ReturnToPoolWithDelay<T>(T poolingObject, float delay) where T : Component;
        void InitPoolingPrefab(GameObject prefab, int count);
        void AddBeforeReturnEvent(GameObject poolingObject, Action<GameObject> beforeReturn);
    }
}
