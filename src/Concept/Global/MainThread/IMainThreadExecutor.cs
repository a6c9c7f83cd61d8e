using System;
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.MainThread
{
    /// <summary>
    /// Queues actions, from any thread, to run on the main thread; Scene actions are dropped when
    /// the scene unloads.
    /// </summary>
    public interface IMainThreadExecutor : IBean
    {
        void Run(Action runnable, EventContextType contextType = EventContextType.Scene);
    }
}
