/*
 * A singleton bean with two injected dependencies that logs, in PostResolved, whether a global
 * context instance exists.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
    [PostResolveDependency]
    [Brarorix.Injectro.Core.Singleton]
    public class InitiatorBean : MonoBehaviour, IInitiatorBean, IPostResolved
    {
        [Inject] private IInitableGlobalBean initableGlobalBean;
        [Inject] private IInitiatorLocalBean initiatorLocalBean;

        public bool ReadyToWork()
        {
            // Returns true once GlobalContext.Instance is set. Called from PostResolved, it shows
            // whether the global context existed when this bean was resolved.
            return GlobalContext.Instance != null;
        }
        
        public void PostResolved()
        {
            Debug.Log($"{nameof(InitiatorBean)} is ready: {ReadyToWork()}");
        }
    }
}
