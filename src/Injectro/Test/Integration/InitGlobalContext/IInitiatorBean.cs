/*
 * Bean contract exposing a parameterless ReadyToWork check that returns a boolean.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
    public interface IInitiatorBean : IBean
    {
        bool ReadyToWork();
    }
}
