using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// The swarm manager's data for one spawned enemy.
    /// </summary>
    public class EnemyContainer
    {
        public GameObject InitedObject;
        public SwarmHittable[] HittableComponents;
    }
}
