/*
 * Bean contract with two parameterless void hooks, PreReturned and PostResolved.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration.Hooks
{
    public interface IHookProcessor : IBean
    {
        void PreReturned();
        void PostResolved();
    }
}
