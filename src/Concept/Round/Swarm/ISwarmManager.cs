using System.Collections.Generic;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// Spawns the enemy swarm, steers it and takes the hits on its enemies.
    /// </summary>
    public interface ISwarmManager : IHitTransmitter, IBean
    {
        void SpawnEnemy(string enemyType, Vector3 position, Quaternion rotation, int count, string spawnVisualEffect = null);
        void AddDynamicObstacle(Vector3 position, float radius);
        /// <summary>
        /// Gives back the ids of the living enemies within the radius of the center.
        /// </summary>
        void GetEnemiesIDInRadius(Vector3 center, float radius, out List<int> enemiesID);
        EnemyContainerInfo GetEnemyContainerInfoByID(int id);
    }
}
