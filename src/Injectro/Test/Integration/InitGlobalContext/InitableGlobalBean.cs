/*
 * A singleton MonoBehaviour bean whose only behaviour is to log when its PostResolved hook runs.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
    [PostResolveDependency]
    [Singleton]
    public class InitableGlobalBean : MonoBehaviour, IInitableGlobalBean, IPostResolved
    {
        public void PostResolved()
        {
            Debug.Log(nameof(InitableGlobalBean) + " resolved");
        }
    }
}
