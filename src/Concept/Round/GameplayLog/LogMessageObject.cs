/*
 * Pooled log message that shows text and plays a swappable drop animation. Awake wraps the
 * animator's controller in a per-instance override controller. ReplaceAnimation relies on that
 * wrapper to swap in a new clip and record its length. The manager uses that length to decide when
 * the object goes back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Concept.Round.GameplayLog
{
    public class LogMessageObject : MonoBehaviour
    {
        /// <summary>
        /// Name of the clip in the base controller that ReplaceAnimation overrides.
        /// </summary>
        private const string AnimationName = "GameplayLogDrop";
        
        [SerializeField] private Text messageText = null;
        [SerializeField] private Animator animator = null;
        private AnimatorOverrideController animatorOverrideController;

        /// <summary>
        /// Length reported to the pool delay; 2 s until a clip is swapped in, then that clip's
        /// length.
        /// </summary>
        [SerializeField] private float animtionLength = 2f;
        private int startAnimHash = -1;


        public float GetAnimationLength()
        {
            return animtionLength;
        }


        public void ReplaceAnimation( AnimationClip animationClip)
        {
            // Overrides the clip named AnimationName in this instance's override controller; it
            // needs Awake to have run first.
            animatorOverrideController[AnimationName] = animationClip;
            animtionLength = animationClip.length;
        }

        public void SetMessageText(string message)
        {
            // With no Text assigned, the message is ignored.
            if (messageText == null)
            {
                return;
            }

            messageText.text = message;
        }

        private void Awake()
        {
            // A separate override controller per instance lets each pooled object play its own
            // clip without changing the shared controller.
            animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
            animator.runtimeAnimatorController = animatorOverrideController;
        }
    }
}
