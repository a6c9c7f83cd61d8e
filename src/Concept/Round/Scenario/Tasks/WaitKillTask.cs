/*
 * Counts kill or headshot events, filtered by enemy type, and finishes at the target count; Update
 * finishes it early once the timeout has passed. OnStart resets counter and clock, so a rerun
 * starts fresh.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Waits for a number of kills, or of headshots, of one enemy type or of any; with a timeout
    /// it stops waiting when the time is up.
    /// </summary>
    public class WaitKillTask : BaseWaitTask
    {
        [SerializeField] private int count = 1;
        [Tooltip("Empty counts every enemy")]
        [SelectiveString("MobNames")]
        [SerializeField] private string enemyType;
        [SerializeField] private bool headshotsOnly;
        [Tooltip("Seconds; 0 waits with no limit")]
        [SerializeField] private float timeout;

        private int counted;
        private float startTime;

        protected override void OnStart()
        {
            counted = 0;
            startTime = Time.time;
        }

        /// <summary>
        /// A headshot death sends both events, so only one of the two handlers counts it, never
        /// both.
        /// </summary>
        public override void EnemyKilled(string killedType)
        {
            if (!headshotsOnly)
            {
                Count(killedType);
            }
        }

        public override void HeadshotPerformed(string killedType)
        {
            if (headshotsOnly)
            {
                Count(killedType);
            }
        }

        private void Count(string killedType)
        {
            if (!string.IsNullOrEmpty(enemyType) && enemyType != killedType)
            {
                return;
            }

            // With count 3 the third matching event makes counted 3 and finishes; a count of 0 or
            // less finishes on the first matching one.
            if (++counted >= count)
            {
                Finish();
            }
        }

        private void Update()
        {
            if (IsRunning && timeout > 0 && Time.time - startTime >= timeout)
            {
                Finish();
            }
        }
    }
}
