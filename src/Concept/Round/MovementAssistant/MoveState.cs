namespace Brarorix.Concept.Round.MovementAssistant
{
    /// <summary>
    /// How a moving character is moving: standing (None), walking its route (Move) or braking to a
    /// stop (SlowDown).
    /// </summary>
    public enum MoveState
    {
        None,
        Move,
        SlowDown
    }
}
