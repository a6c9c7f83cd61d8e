/*
 * Bean contract whose parameterless DoWork returns nothing rather than a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface IMockedBean : IBean
    {
        void DoWork();
    }
}
