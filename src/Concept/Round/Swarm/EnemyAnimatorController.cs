using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// Drives an enemy's animator: its state and the clip variant within it, the hit reaction and
    /// the playback speeds of the attack and movement clips.
    /// </summary>
    public class EnemyAnimatorController
    {
        private static readonly int AnimationStateHash = Animator.StringToHash("AnimationState");
        private static readonly int AnimationVariantHash = Animator.StringToHash("AnimationVariant");
        private static readonly int HitHash = Animator.StringToHash("Hit");
        private static readonly int AttackSpeedHash = Animator.StringToHash("AttackSpeed");
        private static readonly int MoveSpeedHash = Animator.StringToHash("MoveSpeed");

        private readonly Animator animator;
        /// <summary>
        /// Null until the first state is sent, so that one is always sent.
        /// </summary>
        private EnemyAnimationState? currentState;
        private int currentVariant;
        /// <summary>
        /// The animator state playing when death was asked for; the death clip has started once the
        /// animator is in another state.
        /// </summary>
        private int stateHashBeforeDeath;

        public EnemyAnimatorController(Animator animator, float attackSpeed, float movementAnimationSpeed)
        {
            this.animator = animator;
            animator.SetFloat(AttackSpeedHash, attackSpeed);
            animator.SetFloat(MoveSpeedHash, movementAnimationSpeed);
        }

        /// <summary>
        /// The variant picks a clip within the state (Move: 0 walk, 1 run; Die: 2 headshot); -1
        /// leaves the choice to the animator. A state and variant already set are sent again only
        /// when forced. Hitted plays the hit reaction at once, every time, and the enemy cannot move
        /// until Move is set again.
        /// </summary>
        public void UpdateAnimationState(EnemyAnimationState state, int variant, bool force)
        {
            if (state == EnemyAnimationState.Hitted)
            {
                currentState = state;
                animator.SetTrigger(HitHash);
                return;
            }

            if (!force && state == currentState && variant == currentVariant)
            {
                return;
            }

            if (state == EnemyAnimationState.Die && currentState != EnemyAnimationState.Die)
            {
                stateHashBeforeDeath = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            }

            currentState = state;
            currentVariant = variant;
            animator.SetInteger(AnimationVariantHash, variant);
            animator.SetInteger(AnimationStateHash, (int)state);
        }

        public bool InAvaibleToMoveState()
        {
            return currentState == EnemyAnimationState.Move;
        }

        /// <summary>
        /// The length of the death clip, or -1 while the enemy is not dying or the animator has not
        /// left the state it was in yet; 0 for an animator without a controller.
        /// </summary>
        public float GetDeadAnimationLength()
        {
            if (currentState != EnemyAnimationState.Die)
            {
                return -1f;
            }

            // An animator without a controller has no death clip to wait for.
            if (animator.runtimeAnimatorController == null)
            {
                return 0f;
            }

            var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            return stateInfo.fullPathHash == stateHashBeforeDeath ? -1f : stateInfo.length;
        }
    }
}
