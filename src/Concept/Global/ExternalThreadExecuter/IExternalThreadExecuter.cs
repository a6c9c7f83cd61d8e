using System;
using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.ExternalThreadExecuter
{
    /// <summary>
    /// Runs work on a background thread; Scene work is dropped when the scene unloads.
    /// </summary>
    public interface IExternalThreadExecuter : IBean
    {
        void Run(Action<ExternalThreadExecuter.ExecuteInfo> action, EventContextType contextType = EventContextType.Scene);
        void StopAll();
    }
}
