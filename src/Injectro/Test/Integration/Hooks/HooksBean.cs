/*
 * A MonoBehaviour bean that forwards its resolve and return hooks to an injected processor, so
 * tests can count those calls.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration.Hooks
{
    [PostResolveDependency(typeof(IHookProcessor))]
    public class HooksBean : MonoBehaviour, IPreReturned, IPostResolved, IHooksBean
    {
        [Inject] private IHookProcessor processor;

        public void PreReturned()
        {
            processor.PreReturned();
        }

        public void PostResolved()
        {
            processor.PostResolved();
        }
    }
}
