/*
 * Bean contract with its own string-returning DoWork, distinct from IGlobalBean's type.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface IGlobalBean2 : IBean
    {
        string DoWork();
    }
}
