/*
 * Bean contract exposing one parameterless DoWorkForTwo method that returns a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface ITestBeanTwo : IBean
    {
        string DoWorkForTwo();
    }
}
