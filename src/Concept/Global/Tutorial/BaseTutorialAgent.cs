/*
 * Base for UI elements that take part in a tutorial. Once resolved, an agent registers with the
 * tutorial manager, and while active it reports focus changes and completion to it. Activation
 * sets IsActive and, if an override controller is assigned, adds an Animator running it; disabling
 * clears the flag and destroys that Animator. Subclasses decide when the step is done by calling
 * AgentProcesed, which notifies the manager and then disables the agent.
 */
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Tutorial {
    public abstract class BaseTutorialAgent : MonoBehaviour, IPostResolved, IFocusHandler {

        protected bool IsActive;
        [SerializeField, SelectiveString("TutorialUIElements")]
        private string agentKey;

        [SerializeField]
        private AnimatorOverrideController additionalAnimatorController;

        [Inject]
        private ITutorialManager tutorialManager;

        private bool inFocus;
        private Animator curAnimator;

        public RectTransform RectTransform => transform as RectTransform;
        /// <summary>
        /// Looks the canvas up with GetComponentInParent on every access rather than caching it.
        /// </summary>
        public Canvas ParentCanvas { get { return GetComponentInParent<Canvas>(); } }

        /// <summary>
        /// Relies on tutorialManager already being injected when it runs.
        /// </summary>
        public void PostResolved() {
            tutorialManager.TutorialAgentResolved(this);
        }

        public virtual void ActivateAgent() {
            IsActive = true;
            // Only agents with an override controller get an Animator, and DisableAgent destroys
            // it again through curAnimator.
            if (additionalAnimatorController) {
                curAnimator = gameObject.AddComponent<Animator>();
                curAnimator.runtimeAnimatorController = additionalAnimatorController;
            }
        }

        public virtual void DisableAgent() {
            IsActive = false;
            // After Destroy, curAnimator still holds the reference, but Unity's overloaded bool
            // test reports a destroyed component as false.
            if (curAnimator) {
                Destroy(curAnimator);
            }
        }

        public string GetAgentKey() {
            return agentKey;
        }

        /// <summary>
        /// Focus is recorded even while inactive, so IsAgentInFocus stays current; only the manager
        /// notification is suppressed.
        /// </summary>
        public void OnFocus() {
            inFocus = true;
            if (!IsActive) {
                return;
            }
            tutorialManager.TutorialAgentFocus(this);
        }

        public void OnFocusLost() {
            inFocus = false;
            if (!IsActive) {
                return;
            }
            tutorialManager.TutorialAgentFocusLost(this);
        }

        public bool IsAgentInFocus() {
            return inFocus;
        }

        /// <summary>
        /// Because DisableAgent clears IsActive, any later call returns at the guard and the
        /// manager hears about completion only once per activation.
        /// </summary>
        protected virtual void AgentProcesed() {
            if (!IsActive) {
                return;
            }
            tutorialManager.TutorialAgentProcessed(this);
            DisableAgent();
        }

    }
}
