/*
 * Moves a pooled grenade by its own per-frame integration and, when the fuse ends, deals area
 * damage through the shoot manager. Throw must be called each time a grenade is taken from the
 * pool. It fetches the managers, sets the start velocity and fixes the explosion time. Update
 * reads these every frame until Explode hands the object back to the pool.
 */
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Inventory.UsableItems
{
    /// <summary>
    /// A thrown grenade: it flies under gravity, stops where it meets a collider, and when its fuse
    /// burns out it hits every hittable within its radius and goes back to the pool.
    /// </summary>
    public class GrenadeInstance : MonoBehaviour
    {
        public float Damage = 300f;
        public float ExplosionRadius = 5f;
        public float FuseTime = 1.5f;
        public float Gravity = 9.8f;
        [SelectiveString("VisualEffect")] public string ExplosionEffect;
        [SelectiveString("SoundTypes")] public string ExplosionSound;

        private IShootManager shootManager;
        private IPoolManager poolManager;
        private IVFXManager visualEffectsManager;
        private ISoundManager soundManager;
        private Vector3 velocity;
        private float explosionTime;

        public void Throw(Vector3 velocity, InjectroContext context)
        {
            shootManager = context.GetBean<IShootManager>();
            poolManager = context.GetBean<IPoolManager>();
            visualEffectsManager = context.GetBean<IVFXManager>();
            soundManager = context.GetBean<ISoundManager>();
            this.velocity = velocity;
            // The explosion time is absolute game time. A throw at Time.time 10 with FuseTime 1.5
            // explodes on the first frame at or after 11.5, so a lowered time scale also stretches
            // the fuse.
            explosionTime = Time.time + FuseTime;
        }

        private void Update()
        {
            // The fuse is checked before any movement, so a grenade already lying still still
            // explodes on time.
            if (Time.time >= explosionTime)
            {
                Explode();
                return;
            }

            // Velocity is updated before the step. With Gravity 9.8 and a 0.02 s frame, it loses
            // 0.196 of upward speed per frame.
            velocity += Vector3.down * (Gravity * Time.deltaTime);
            var step = velocity * Time.deltaTime;
            // Casting along exactly this frame's step keeps a fast grenade from passing through a
            // thin collider between two frames.
            if (Physics.Raycast(transform.position, step, out var hit, step.magnitude, shootManager.GetShootLayerMask()))
            {
                // It sticks at the contact point with its velocity cleared instead of bouncing.
                transform.position = hit.point;
                velocity = Vector3.zero;
                return;
            }

            transform.position += step;
        }

        private void Explode()
        {
            var position = transform.position;
            visualEffectsManager.PlayEffect(new SimpleDirectedVFXParameters(ExplosionEffect) {Position = position, Direction = Vector3.up});
            soundManager.Play(ExplosionSound, position, 1f);
            // Colliders found by the sphere that have no Hittable on their own object are skipped.
            foreach (var collider in Physics.OverlapSphere(position, ExplosionRadius, shootManager.GetShootLayerMask()))
            {
                var hittable = collider.GetComponent<Hittable>();
                if (hittable != null)
                {
                    // The multiplier is read at the moment of the explosion, so with a multiplier
                    // of 4 the default 300 damage becomes 1200.
                    shootManager.TransmitHit(hittable, Damage * shootManager.GetDamageMultiplier(), collider.ClosestPoint(position));
                }
            }

            poolManager.ReturnToPool(this);
        }
    }
}
