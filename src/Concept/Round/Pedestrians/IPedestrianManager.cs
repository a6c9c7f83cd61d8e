using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Pedestrians {
  /// <summary>
  /// The pedestrians walking the location; takes the hits on them.
  /// </summary>
  public interface IPedestrianManager : IHitTransmitter, IBean {
    /// <summary>
    /// Finds the location's pedestrian areas and starts spawning in those near the player; the
    /// round's start calls it once the location has loaded.
    /// </summary>
    void Init();
  }
}
