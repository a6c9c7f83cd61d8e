using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.UIMark;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Walks the player along the route, with a waypoint mark on its end, and waits for the player
    /// to get there; the enemies' path map is then rebuilt for the player's new place.
    /// </summary>
    public class MovePlayerTask : BaseTask
    {
        [Inject] private IPlayerManager playerManager;
        [Inject] private IPathManager pathManager;
        [Inject] private IUIMarkManager uiMarkManager;

        [SerializeField] private Transform[] route;

        private int markId;

        protected override void OnStart()
        {
            markId = uiMarkManager.ShowMark(UIMarkType.Waypoint, route[route.Length - 1]);
            playerManager.MoveOnRoute(route);
        }

        public override void PlayerReachedFinalRoutePoint()
        {
            uiMarkManager.HideMark(markId);
            pathManager.RebuildMapAsync(playerManager.GetCurrentPlayerPosition());
            Finish();
        }
    }
}
