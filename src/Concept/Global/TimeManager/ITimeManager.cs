using System;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.TimeManager
{
    /// <summary>
    /// The game's source of the current date and time.
    /// </summary>
    public interface ITimeManager : IBean
    {
        DateTime GetCurrentDateTime();
    }
}
