using Brarorix.Concept.Round.Player;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Waits until the player has lost the given health since the task started.
    /// </summary>
    public class WaitHPTask : BaseWaitTask
    {
        [Inject] private IPlayerManager playerManager;

        [SerializeField] private float hpLoss = 50f;

        private float startHP;

        protected override void OnStart()
        {
            startHP = playerManager.GetCurrentPlayerHP();
        }

        public override void PlayerHPChanged(float newValue)
        {
            if (startHP - newValue >= hpLoss)
            {
                Finish();
            }
        }
    }
}
