using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Example
{
    /// <summary>
    /// Pool of scene objects by name.
    /// </summary>
    public interface IPoolManager : IBean
    {
        GameObject GetFromPool(string name);
        void ReturnToPool(GameObject gameObject);
    }
}
