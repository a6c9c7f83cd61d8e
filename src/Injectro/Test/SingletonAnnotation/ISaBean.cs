/*
 * Bean contract whose parameterless GetBean method returns an IInsideBean instance.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.SingletonAnnotation
{
    public interface ISaBean : IBean
    {
        IInsideBean GetBean();
    }
}
