/*
 * Finishes once the set seconds of game time have passed since start, checked each frame while
 * running.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Waits for the given seconds of game time.
    /// </summary>
    public class WaitTimeTask : BaseWaitTask
    {
        [SerializeField] private float time = 1f;

        private float endTime;

        protected override void OnStart()
        {
            // With time at 1 and a start at 10 s, it finishes on the first frame at or after 11 s.
            endTime = Time.time + time;
        }

        private void Update()
        {
            if (IsRunning && Time.time >= endTime)
            {
                Finish();
            }
        }
    }
}
