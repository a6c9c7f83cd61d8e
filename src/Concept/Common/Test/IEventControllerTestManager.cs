using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.Test
{
    /// <summary>
    /// Test bean around an EventController of TestEvent that can raise the event on demand.
    /// </summary>
    public interface IEventControllerTestManager : IEventController<TestEvent>, IBean
    {
        void RaiseEvents();
    }
}
