using Brarorix.Concept.Round.Boss;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Walks the boss along the route and waits for it to get to the end.
    /// </summary>
    public class MoveBossTask : BaseTask
    {
        [Inject] private IBossManager bossManager;

        [SerializeField] private Transform[] route;

        protected override void OnStart()
        {
            bossManager.MoveOnRoute(route);
        }

        public override void BossReachedFinalRoutePoint()
        {
            Finish();
        }
    }
}
