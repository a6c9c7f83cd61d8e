/*
 * Bean contract with a single parameterless DoWork method returning a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface IHierarchyBean : IBean
    {
        string DoWork();
    }
}
