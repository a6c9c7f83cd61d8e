/*
 * Bean contract exposing a single parameterless DoWork method returning a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface IPrototypeBean3 : IBean
    {
        string DoWork();
    }
}
