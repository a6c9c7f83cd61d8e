using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// A hittable part of a swarm enemy; hits on it go to the swarm manager.
    /// </summary>
    public class SwarmHittable : Hittable
    {
        /// <summary>
        /// Set by SwarmManager at spawn: the key of the enemy's container.
        /// </summary>
        [HideInInspector]
        public int EnemyID;
    }
}
