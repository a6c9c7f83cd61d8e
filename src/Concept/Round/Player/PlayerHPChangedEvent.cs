/*
 * Event type with no data of its own beyond what BaseEvent provides.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Round.Player
{
    public class PlayerHPChangedEvent : BaseEvent
    {

    }
}
