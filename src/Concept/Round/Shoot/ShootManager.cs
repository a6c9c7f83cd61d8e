using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Environment;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Inventory;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.SuperAbilities;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Shoot
{
    /// <summary>
    /// Fires the weapon in hand on the Shoot input, as often as its fire rate allows: a ray from
    /// the camera through the crosshair, scattered after a recent shot, that stops at the first
    /// collider. A hittable hit takes the weapon's damage, less the farther it is from the muzzle.
    /// </summary>
    [Singleton]
    [PostResolveDependency]
    public class ShootManager : MonoBehaviour, IShootManager, IPostResolved
    {
        [SerializeField] private LayerMask shootLayers = Physics.DefaultRaycastLayers;
        [SerializeField] private float maxShootDistance = 500f;
        /// <summary>
        /// The distance at which a weapon with a range modifier of 1 does half its damage.
        /// </summary>
        [SerializeField] private float halfDamageDistance = 50f;

        [Inject] private IInputManager inputManager;
        [Inject] private IPlayerManager playerManager;
        [Inject] private IInventoryManager inventoryManager;
        [Inject] private IAbilityManager abilityManager;
        [Inject] private ICameraManager cameraManager;
        [Inject] private ISoundManager soundManager;
        [Inject] private IVFXManager visualEffectsManager;
        [Inject] private ISwarmManager swarmManager;
        [Inject] private IBossManager bossManager;
        [Inject] private IPedestrianManager pedestrianManager;
        [Inject] private IEnvironmentManager environmentManager;

        private WeaponConfig weapon;
        private float damageMultiplier = 1f;
        private float nextShotTime;
        private float lastShotTime = float.NegativeInfinity;

        public void PostResolved()
        {
            inputManager.SubscribeToInputEvent(InputType.Shoot, value =>
            {
                if (value > 0f)
                {
                    TryShoot();
                }
            });
        }

        public LayerMask GetShootLayerMask()
        {
            return shootLayers;
        }

        public float GetDamageMultiplier()
        {
            return damageMultiplier;
        }

        public void SetDamageMultiplier(float multiplier)
        {
            damageMultiplier = multiplier;
        }

        public void WeaponChanged()
        {
            weapon = inventoryManager.GetCurrentWeaponConfig();
            lastShotTime = float.NegativeInfinity;
        }

        /// <summary>
        /// Passes the hit on to the manager of the hittable's kind; the swarm takes any other.
        /// </summary>
        public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint)
        {
            IHitTransmitter owner = swarmManager;
            if (hittable is BossHittable)
            {
                owner = bossManager;
            }
            else if (hittable is PedestrianHittable)
            {
                owner = pedestrianManager;
            }
            else if (hittable is BaseEnvironmentObject)
            {
                owner = environmentManager;
            }

            owner.TransmitHit(hittable, damage, hitPoint);
        }

        private void TryShoot()
        {
            if (Time.time < nextShotTime || !playerManager.AvaibleToShoot() || !inventoryManager.AvaibleToShoot()
                || !abilityManager.AvailableToShoot())
            {
                return;
            }

            nextShotTime = Time.time + 1f / weapon[WeaponStatType.FireRate];
            inventoryManager.DecreaseAmmo();
            var ray = cameraManager.GetShootRay();
            var direction = Scattered(ray.direction);
            lastShotTime = Time.time;
            var muzzle = playerManager.GetProjectionMuzzlePoint();
            playerManager.PlayerShoot(direction);
            soundManager.Play(weapon.ShootSound, muzzle, 1f);
            var length = maxShootDistance;
            if (Physics.Raycast(ray.origin, direction, out var hit, maxShootDistance, shootLayers))
            {
                length = hit.distance;
                var hittable = hit.collider.GetComponent<Hittable>();
                if (hittable != null)
                {
                    TransmitHit(hittable, Damage(Vector3.Distance(muzzle, hit.point)), hit.point);
                }
            }

            var end = ray.origin + direction * length;
            var tracer = new ShotTracerVFXParameters(weapon.TracerType);
            tracer.Set(muzzle, (end - muzzle).normalized, Vector3.Distance(muzzle, end));
            visualEffectsManager.PlayEffect(tracer);
        }

        /// <summary>
        /// Right after a shot the direction strays up to StartScatter degrees; the scatter falls to
        /// nothing over ScatterRecoveryTime.
        /// </summary>
        private Vector3 Scattered(Vector3 direction)
        {
            var recovery = weapon.ScatterRecoveryTime > 0f ? (Time.time - lastShotTime) / weapon.ScatterRecoveryTime : 1f;
            var scatter = weapon.StartScatter * Mathf.Max(0f, 1f - recovery);
            var stray = Quaternion.Euler(Random.Range(-scatter, scatter), Random.Range(-scatter, scatter), 0f);
            return Quaternion.LookRotation(direction) * stray * Vector3.forward;
        }

        /// <summary>
        /// The weapon's damage times the multiplier, halved at the weapon's range and falling on
        /// beyond it.
        /// </summary>
        private float Damage(float distance)
        {
            var range = halfDamageDistance * weapon.RangeModifier;
            return weapon[WeaponStatType.Damage] * damageMultiplier * range / (range + distance);
        }
    }
}
