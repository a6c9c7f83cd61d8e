/*
 * Passes the type, spawn point pose, count and effect name to the swarm manager on start, then
 * finishes at once; the manager spreads the wave on a spiral.
 */
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Spawns a wave of enemies at its spawn point.
    /// </summary>
    public class SpawnEnemiesTask : BaseTask
    {
        [Inject] private ISwarmManager swarmManager;

        [SelectiveString("MobNames")]
        [SerializeField] private string enemyType = "BaseEnemy";
        [SerializeField] private Transform spawnPoint;
        /// <summary>
        /// The swarm manager's loop runs this many times, so 0 or less spawns none.
        /// </summary>
        [SerializeField] private int count = 1;
        [SelectiveString("VisualEffect")]
        [SerializeField] private string spawnVisualEffect;

        protected override void OnStart()
        {
            swarmManager.SpawnEnemy(enemyType, spawnPoint.position, spawnPoint.rotation, count, spawnVisualEffect);
            Finish();
        }
    }
}
