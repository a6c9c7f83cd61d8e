using System;
using UnityEngine;

namespace Brarorix.Concept.Global
{
    /// <summary>
    /// Runs an action at most once per period of game time, for work that need not happen every
    /// frame. The owner calls ProceedOnFixedUpdate from its update loop.
    /// </summary>
    public class SlowUpdateProc
    {
        private readonly Action action;
        private readonly float period;
        private float lastRunTime;

        /// <summary>
        /// The first run comes one period after construction.
        /// </summary>
        public SlowUpdateProc(Action action, float period)
        {
            this.action = action;
            this.period = period;
            lastRunTime = Time.time;
        }

        public void ProceedOnFixedUpdate()
        {
            if (Time.time - lastRunTime < period)
            {
                return;
            }

            lastRunTime = Time.time;
            action();
        }
    }
}
