using Brarorix.Concept.Round.Boss;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Starts a boss action; a counted one is waited for until the boss has done it that many
    /// times, an unlimited one (-1) goes on while the next steps run.
    /// </summary>
    public class BossActionTask : BaseTask
    {
        [Inject] private IBossManager bossManager;

        [SerializeField] private int actionId;
        [SerializeField] private int count = -1;

        protected override void OnStart()
        {
            bossManager.StartActionByID(actionId, count);
            if (count == -1)
            {
                Finish();
            }
        }

        public override void BossFinishActions()
        {
            Finish();
        }
    }
}
