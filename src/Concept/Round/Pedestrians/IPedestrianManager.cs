using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Pedestrians
{
    /// <summary>
    /// The pedestrians walking the location; takes the hits on them.
    /// </summary>
    public interface IPedestrianManager : IHitTransmitter, IBean
    {
        /// <summary>
        /// Starts the pedestrian areas near the player once the location is there.
        /// </summary>
        void Init();
    }
}
