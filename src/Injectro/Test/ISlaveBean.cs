/*
 * Bean contract with one parameterless DoWork method that returns a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface ISlaveBean : IBean
    {
        string DoWork();
    }
}
