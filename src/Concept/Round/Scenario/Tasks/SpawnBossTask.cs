using Brarorix.Concept.Round.Boss;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Brings the boss in where the task stands.
    /// </summary>
    public class SpawnBossTask : BaseTask
    {
        [Inject] private IBossManager bossManager;

        [SerializeField] private BaseBoss bossPrefab;

        protected override void OnStart()
        {
            bossManager.SpawnBoss(bossPrefab, transform.position, transform.rotation);
            Finish();
        }
    }
}
