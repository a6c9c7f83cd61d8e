using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// What other systems may read about one swarm enemy, without access to its container.
    /// </summary>
    public class EnemyContainerInfo
    {
        private readonly EnemyContainer container;

        public EnemyContainerInfo(EnemyContainer container)
        {
            this.container = container;
        }

        public Vector3 Position => container.InitedObject.transform.position;
    }
}
