/*
 * Completes a tutorial step when a press on this object is followed by a release. With
 * onlyTutorialButton set, the object is shown on activation and hidden 0.1 s after the agent is
 * disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Global.Tutorial {
    public class ClickTutorialAgent : BaseTutorialAgent, IPointerDownHandler, IPointerUpHandler {

        [SerializeField]
        private bool onlyTutorialButton;
        private bool isPointerDown;

        public override void ActivateAgent() {
            base.ActivateAgent();
            if (onlyTutorialButton) {
                gameObject.SetActive(true);
            }
        }

        public override void DisableAgent() {
            base.DisableAgent();
            if (onlyTutorialButton) {
                // An agent completed from OnPointerUp is therefore hidden 0.1 s after the release,
                // through Invoke.
                Invoke(nameof(DeferedDeactivate), 0.1f);
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            isPointerDown = true;
        }

        public void OnPointerUp(PointerEventData eventData) {
            // A release only counts after a press recorded by OnPointerDown, and the flag is
            // cleared either way.
            if (isPointerDown) {
                AgentProcesed();
            }
            isPointerDown = false;
        }

        private void DeferedDeactivate() {
            gameObject.SetActive(false);
        }

    }
}
