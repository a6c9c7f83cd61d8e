using System;

namespace Brarorix.Concept.Round.MovementAssistant
{
    /// <summary>
    /// How a movement assistant moves its character: top speed, acceleration and braking, turn
    /// speed, and how close a route point must be to count as reached.
    /// </summary>
    [Serializable]
    public class MovementAssistantSettings
    {
        public float MoveSpeed = 2f;
        public float Acceleration = 4f;
        /// <summary>
        /// Degrees per second.
        /// </summary>
        public float RotationSpeed = 180f;
        public float PointReachDistance = 0.5f;
    }
}
