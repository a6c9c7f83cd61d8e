/*
 * Bean contract whose single member, DoWork, returns a string result.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface IGlobalBean : IBean
    {
        string DoWork();
    }
}
