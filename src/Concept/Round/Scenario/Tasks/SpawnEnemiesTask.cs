using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Spawns a wave of enemies where the task stands.
    /// </summary>
    public class SpawnEnemiesTask : BaseTask
    {
        [Inject] private ISwarmManager swarmManager;

        [SelectiveString("MobNames")]
        [SerializeField] private string enemyType = "BaseEnemy";
        [SerializeField] private int count = 1;
        [SelectiveString("VisualEffect")]
        [SerializeField] private string spawnVisualEffect;

        protected override void OnStart()
        {
            swarmManager.SpawnEnemy(enemyType, transform.position, transform.rotation, count, spawnVisualEffect);
            Finish();
        }
    }
}
