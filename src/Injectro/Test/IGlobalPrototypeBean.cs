/*
 * Bean contract exposing one parameterless DoWork method that returns a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface IGlobalPrototypeBean : IBean
    {
        string DoWork();
    }
}
