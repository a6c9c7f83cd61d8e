/*
 * Bean contract adding IPostResolved to named object creation, undoing everything, and calculator
 * access.
 */
using Brarorix.Injectro.Core;

namespace Brarorix.Injectro.Test.Integration.MocksAutoCreationTest
{
    public interface ITestMocksCreationInitiator : IPostResolved, IBean
    {
        void CreateObject(string name);
        void UndoAll();
        IMockCalculator Calculator { get; }
    }
}
