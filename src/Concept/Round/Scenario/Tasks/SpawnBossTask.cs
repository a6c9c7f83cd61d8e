/*
 * Hands the prefab and the spawn point's position and rotation to the boss manager on start, then
 * finishes at once rather than waiting for the boss.
 */
using Brarorix.Concept.Round.Boss;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Brings the boss in at its spawn point.
    /// </summary>
    public class SpawnBossTask : BaseTask
    {
        [Inject] private IBossManager bossManager;

        [SerializeField] private BaseBoss bossPrefab;
        [SerializeField] private Transform spawnPoint;

        protected override void OnStart()
        {
            bossManager.SpawnBoss(bossPrefab, spawnPoint.position, spawnPoint.rotation);
            Finish();
        }
    }
}
