/*
 * Completes a tutorial step once every configured input type has received enough nonzero input.
 * Activation creates one InputTracker per entry in trackedInputs and subscribes its ProcessInput
 * to the input manager. Each tracker adds Time.deltaTime for every nonzero value until the total
 * reaches trackTime. FixedUpdate checks all trackers while the agent is active and calls
 * AgentProcesed once all have passed, which through DisableAgent unsubscribes and drops them.
 */
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial {
    public class InputTutorialAgent : BaseTutorialAgent {

        /// <summary>
        /// Accumulated seconds of nonzero input each tracked type needs before its tracker passes.
        /// </summary>
        [SerializeField]
        private float trackTime = 1f;
        [SerializeField]
        private InputType[] trackedInputs;

        [Inject]
        private IInputManager inputManager;

        private readonly List<InputTracker> trackers = new List<InputTracker>();

        public override void ActivateAgent() {
            base.ActivateAgent();
            // Each activation subscribes fresh trackers; they are released in DisableAgent.
            for (int i = 0; i < trackedInputs.Length; i++) {
                InputType type = trackedInputs[i];
                InputTracker tracker = new InputTracker(type, trackTime);
                // The method group makes a delegate bound to this tracker; the one built at
                // unsubscribe compares equal because it names the same method on the same
                // instance.
                inputManager.SubscribeToInputEvent(type, tracker.ProcessInput);
                trackers.Add(tracker);
            }
        }

        /// <summary>
        /// Unsubscribes all trackers after the base call, so completion or a skip also ends input tracking.
        /// </summary>
        public override void DisableAgent() {
            base.DisableAgent();
            for (int i = 0; i < trackers.Count; i++) {
                InputTracker tracker = trackers[i];
                inputManager.UnsubscribeFromInputEvent(tracker.InputType, tracker.ProcessInput);
            }
            trackers.Clear();
        }

        private void FixedUpdate() {
            if (!IsActive) {
                return;
            }
            // With an empty trackedInputs the loop never runs, so the agent completes on its first
            // FixedUpdate while active.
            bool isPassed = true;
            for (int i = 0; i < trackers.Count; i++) {
                InputTracker tracker = trackers[i];
                if (!tracker.IsTrackerPassed) {
                    isPassed = false;
                    break;
                }
            }
            if (isPassed) {
                AgentProcesed();
            }
        }

        private class InputTracker {

            private readonly InputType inputType;
            private readonly float trackTime;

            private bool isPassed;
            private float currentHoldTime;

            public InputTracker(InputType inputType, float trackTime) {
                this.inputType = inputType;
                this.trackTime = trackTime;
            }

            public bool IsTrackerPassed => isPassed;
            public InputType InputType => inputType;

            public void ProcessInput(float value) {
                // A zero value returns without resetting currentHoldTime, so hold time adds up
                // across separate presses. For example, with trackTime 1 and a deltaTime of 0.02
                // at each call, 50 nonzero callbacks pass the tracker.
                if (Math.Abs(value) == 0f) {
                    return;
                }
                currentHoldTime += Time.deltaTime;
                if (currentHoldTime >= trackTime) {
                    // isPassed is never reset; a tracker is discarded in DisableAgent instead, and
                    // the next activation builds new ones.
                    isPassed = true;
                }
            }

        }

    }
}
