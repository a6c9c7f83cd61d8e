/*
 * Base ability holding a type, a cooldown length and a start time, plus a running flag that
 * StartAbility sets and EndAbility clears. EndAbility reports to the controller given in
 * InitAbility, so InitAbility must come first. Cooldown is measured from AbilityStartTime, which
 * both InitAbility and StartAbility reset. Subclasses override the virtual hooks for per-frame
 * work and shooting permission.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.SuperAbilities
{
    public class BaseAbility : MonoBehaviour
    {
        [SerializeField] private AbilityType abilityType;
        [SerializeField] private float cooldown = 20f;

        protected float AbilityStartTime;
        private bool isAbilityProceed;
        private IAbilityController controller;

        public bool IsAbilityProceed()
        {
            return isAbilityProceed;
        }

        public AbilityType GetAbilityType()
        {
            return abilityType;
        }

        public virtual bool IsAvailableToUse()
        {
            // Example: with cooldown 20 and a start at t=10, use is refused at t=25 and allowed
            // from t=30 unless still running.
            return !isAbilityProceed && IsEndCoolDown();
        }

        public virtual void InitAbility(IAbilityController abilityController, InjectroContext context)
        {
            controller = abilityController;

            isAbilityProceed = false;

            AbilityStartTime = Time.time;
        }

        public virtual void StartAbility()
        {
            isAbilityProceed = true;

            AbilityStartTime = Time.time;
        }

        public virtual void ProceedUpdate()
        {
        }

        /// <summary>
        /// A subclass must call this to leave the controller's running list.
        /// </summary>
        public virtual void EndAbility()
        {
            isAbilityProceed = false;
            
            controller.OnEndAbility(this);
        }

        public Vector2 GetCooldown()
        {
            // x is elapsed time clamped to 0..cooldown and y is the length; 5 s after start with
            // cooldown 20 gives (5, 20).
            return new Vector2(Mathf.Clamp( Time.time - AbilityStartTime,0,cooldown),cooldown);
        }

        public virtual bool AvailableToShoot()
        {
            return true;
        }

        private bool IsEndCoolDown()
        {
            return (Time.time - AbilityStartTime) >= cooldown;
        }
    }
}
