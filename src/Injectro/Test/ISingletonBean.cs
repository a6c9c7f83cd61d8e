/*
 * Bean contract whose only member, DoWork, returns a string result.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface ISingletonBean : IBean
    {
        string DoWork();
    }
}
