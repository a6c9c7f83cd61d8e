using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Pedestrians
{
    /// <summary>
    /// The pedestrians walking the location; takes the hits on them.
    /// </summary>
    public interface IPedestrianManager : IHitTransmitter, IBean
    {
    }
}
