/*
 * Bean contract exposing a single parameterless DoWork2 method that returns a string.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test
{
    public interface ITestBean : IBean
    {
        string DoWork2();
    }
}
