using Brarorix.Concept.Round.Swarm;
using UnityEngine.Playables;

namespace Brarorix.Concept.Round.Environment
{
    /// <summary>
    /// The location's environment objects: it indexes them and takes the hits on them.
    /// </summary>
    public interface IEnvironmentManager : IHitTransmitter
    {
        void InitEnvironmentObjects();
        /// <summary>
        /// Stops the timelines started before and plays these from random points.
        /// </summary>
        void PlayTimelines(PlayableDirector[] playableDirectors);
    }
}
