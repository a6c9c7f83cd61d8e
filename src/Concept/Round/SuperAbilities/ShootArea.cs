using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.SuperAbilities
{
    /// <summary>
    /// The area shot: for its time the player's own shooting stops and, volley after volley, every
    /// enemy within the radius around the player is hit.
    /// </summary>
    public class ShootArea : BaseAbility
    {
        [SerializeField] private float duration = 3f;
        [SerializeField] private float radius = 15f;
        [SerializeField] private float damage = 50f;
        [SerializeField] private float volleyInterval = 0.5f;

        private IPlayerManager playerManager;
        private ISwarmManager swarmManager;
        private IShootManager shootManager;
        private float nextVolleyTime;

        public override void InitAbility(IAbilityController abilityController, InjectroContext context)
        {
            base.InitAbility(abilityController, context);
            playerManager = context.GetBean<IPlayerManager>();
            swarmManager = context.GetBean<ISwarmManager>();
            shootManager = context.GetBean<IShootManager>();
        }

        public override void StartAbility()
        {
            base.StartAbility();
            nextVolleyTime = Time.time;
        }

        public override void ProceedUpdate()
        {
            if (Time.time >= nextVolleyTime)
            {
                nextVolleyTime += volleyInterval;
                Volley();
            }

            if (Time.time - AbilityStartTime >= duration)
            {
                EndAbility();
            }
        }

        public override bool AvailableToShoot()
        {
            return false;
        }

        /// <summary>
        /// One hit on the body of each enemy in the area; its head is left out, so an enemy is hit
        /// once a volley.
        /// </summary>
        private void Volley()
        {
            var center = playerManager.GetCurrentPlayerPosition();
            foreach (var collider in Physics.OverlapSphere(center, radius, shootManager.GetShootLayerMask()))
            {
                var hittable = collider.GetComponent<SwarmHittable>();
                if (hittable != null && hittable.HittableType == HittableType.Body)
                {
                    swarmManager.TransmitHit(hittable, damage * shootManager.GetDamageMultiplier(), collider.ClosestPoint(center));
                }
            }
        }
    }
}
