using Brarorix.Concept.Common;
using Brarorix.Concept.Round.Common;

namespace Brarorix.Concept.Round.Player
{
    /// <summary>
    /// Carries no data; subscribers only learn that player health changed.
    /// </summary>
    public class PlayerHPChangedEvent : BaseEvent
    {

    }
}
