/*
 * PostResolved is needed before the other members, which all use the model and animator it sets
 * up. It fills hp, takes the model from the pool at the scenario's start transform, caches its
 * animator, registers itself with the model's IKReceiver so that OnAnimatorIK gets called, and
 * points the camera at the model. Every HP change goes through SetHP, which raises
 * PlayerHPChangedEvent and tells the scenario's events processor; death and a route's end are
 * reported to that processor too. While the player is alive, Update turns the body and walks the
 * route each frame. The weapon set by SetWeapon supplies the IK targets and the aim limit.
 */
using System;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Weapons;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Player
{
    /// <summary>
    /// Takes the player model from the pool at the scenario's start point and keeps its health.
    /// The body turns smoothly towards the look direction; the weapon, held on its IK points, aims
    /// along it within the weapon's rotation limit in the animator's IK pass. At death the model
    /// goes back to the pool and a ragdoll takes its place.
    /// </summary>
    [Singleton]
    [PostResolveDependency]
    public class PlayerManager : MonoBehaviour, IPlayerManager, IIKReactable, IPostResolved
    {
        /// <summary>
        /// Hashed once, so the animator calls don't hash the parameter names each time.
        /// </summary>
        private static readonly int ShootTrigger = Animator.StringToHash("Shoot");
        private static readonly int ReloadTrigger = Animator.StringToHash("Reload");
        private static readonly int UseItemTrigger = Animator.StringToHash("UseItem");
        private static readonly int UsedItemParameter = Animator.StringToHash("UsedItem");
        private static readonly int MoveSpeedParameter = Animator.StringToHash("MoveSpeed");

        [SerializeField] private GameObject playerPrefab;
        [SerializeField] private GameObject ragdollPrefab;
        [SerializeField] private float maxHP = 100f;
        /// <summary>
        /// Degrees a second the body turns towards the look direction.
        /// </summary>
        [SerializeField] private float turnSpeed = 180f;
        /// <summary>
        /// Units a second along a route.
        /// </summary>
        [SerializeField] private float moveSpeed = 3f;
        /// <summary>
        /// Seconds the hands are busy with an item, when the player can't shoot.
        /// </summary>
        [SerializeField] private float itemUsingTime = 0.5f;

        [Inject] private IPoolManager poolManager;
        [Inject] private IScenarioManager scenarioManager;
        [Inject] private ICameraManager cameraManager;
        [Inject] private ILoadSceneManager loadSceneManager;

        private EventController<BaseEvent> eventController;
        private GameObject player;
        private Animator animator;
        private GameObject weaponModel;
        private WeaponIKPoints ikPoints;
        /// <summary>
        /// A default limiter until the first SetWeapon; after that it is the weapon config's own
        /// limiter object.
        /// </summary>
        private RotateLimiter rotationLimiter = new RotateLimiter();
        /// <summary>
        /// Where the player should face and aim; the body follows it in Update and the weapon in
        /// OnAnimatorIK.
        /// </summary>
        private Vector3 lookDirection;
        private float hp;
        private bool isInvincible;
        /// <summary>
        /// Time.time before which the hands count as busy; it is 0 at start, so shooting is allowed
        /// at once.
        /// </summary>
        private float handsFreeTime;
        private Transform[] route;
        /// <summary>
        /// Index of the route point being walked to.
        /// </summary>
        private int routeIndex;

        public void PostResolved()
        {
            eventController = new EventController<BaseEvent>(loadSceneManager, true);
            hp = maxHP;
            var start = scenarioManager.GetPlayerStartTransform();
            player = poolManager.GetFromPool(playerPrefab, start.position, start.rotation);
            // Starting from the model's own facing leaves Update nothing to turn at the start.
            lookDirection = player.transform.forward;
            animator = player.GetComponentInChildren<Animator>();
            // Without this the animator's IK pass would never reach OnAnimatorIK.
            player.GetComponentInChildren<IKReceiver>().SetIKReactable(this);
            cameraManager.SetFollowTarget(player.transform);
        }

        public Vector3 GetCurrentPlayerPosition()
        {
            return player.transform.position;
        }

        public float GetCurrentPlayerHP()
        {
            return hp;
        }

        public bool IsPlayerAlive()
        {
            return hp > 0;
        }

        public void HitPlayer(float damage, Vector3 hitPoint)
        {
            // Hits on an invincible or already dead player change nothing, so Die runs only on the
            // hit that takes hp to 0.
            if (isInvincible || !IsPlayerAlive())
            {
                return;
            }

            // With hp 30 and damage 50, max(0, -20) gives 0, so the player dies.
            SetHP(Mathf.Max(0f, hp - damage));
            if (!IsPlayerAlive())
            {
                Die();
            }
        }

        public void HealPlayer(float amount)
        {
            // Healing does not bring a dead player back.
            if (IsPlayerAlive())
            {
                // With the default maxHP, hp 90 healed by 25 gives min(100, 115) = 100; SetHP runs
                // and raises the event even when hp was already full.
                SetHP(Mathf.Min(maxHP, hp + amount));
            }
        }

        public void SetInvincible(bool isInvincible)
        {
            this.isInvincible = isInvincible;
        }

        /// <summary>
        /// The weapon's model goes into the hands on its IK points; the previous weapon's go back
        /// to the pool.
        /// </summary>
        public void SetWeapon(WeaponConfig weaponConfig)
        {
            // Only the first weapon finds nothing to give back.
            if (weaponModel != null)
            {
                poolManager.ReturnToPool(weaponModel);
                poolManager.ReturnToPool(ikPoints);
            }

            ikPoints = poolManager.GetFromPool(weaponConfig.WeaponIKSettings.IKPointsPrefab);
            // Parenting with worldPositionStays false keeps the prefab's local offsets, so the
            // points sit relative to the player model and the weapon model relative to the points.
            ikPoints.transform.SetParent(player.transform, false);
            weaponModel = poolManager.GetFromPool(weaponConfig.GameModel);
            weaponModel.transform.SetParent(ikPoints.transform, false);
            // The config's limiter object is used as it is, so changing it on the config changes
            // the limit here.
            rotationLimiter = weaponConfig.WeaponIKSettings.RotationLimiter;
            // Without an override the animator keeps whichever controller it had, including one
            // set for an earlier weapon.
            if (weaponConfig.AnimatorOverrideControllerForPlayer != null)
            {
                animator.runtimeAnimatorController = weaponConfig.AnimatorOverrideControllerForPlayer;
            }
        }

        public void SetPlayerLookAtDirection(Vector3 direction)
        {
            lookDirection = direction;
        }

        public void PlayerShoot(Vector3 direction)
        {
            // The body and weapon turn towards the shot through lookDirection over the following
            // frames, not at once.
            SetPlayerLookAtDirection(direction);
            animator.SetTrigger(ShootTrigger);
        }

        public void PlayerReload()
        {
            animator.SetTrigger(ReloadTrigger);
        }

        public void PlayItemUsingAnimation(GoodsType itemType)
        {
            // The item type's enum value picks the animation in the animator.
            animator.SetInteger(UsedItemParameter, (int) itemType);
            animator.SetTrigger(UseItemTrigger);
            // Used at Time.time 10 with the default 0.5 s, AvaibleToShoot turns true again at
            // 10.5.
            handsFreeTime = Time.time + itemUsingTime;
        }

        /// <summary>
        /// The player walks through the points in turn; the scenario learns when the last is
        /// reached.
        /// </summary>
        public void MoveOnRoute(Transform[] route)
        {
            this.route = route;
            // A new route replaces any route in progress and starts from its first point.
            routeIndex = 0;
            animator.SetFloat(MoveSpeedParameter, moveSpeed);
        }

        public Vector3 GetProjectionMuzzlePoint()
        {
            // Before any weapon is set, the player's own position is used.
            return ikPoints != null ? ikPoints.MuzzlePoint.position : player.transform.position;
        }

        public bool AvaibleToShoot()
        {
            return IsPlayerAlive() && Time.time >= handsFreeTime;
        }

        /// <summary>
        /// Aims the weapon along the look direction, turned no further from the body than the
        /// weapon allows, and puts the hands on its grips.
        /// </summary>
        public void OnAnimatorIK(int layerIndex)
        {
            // With no weapon yet there are no grips to hold and nothing to aim.
            if (ikPoints == null)
            {
                return;
            }

            var aim = Quaternion.LookRotation(lookDirection);
            // Clamped against the body's rotation: with a YLimit of 90, a look 120 degrees to the
            // right of the body gives an aim 90 degrees right. Whether it was clamped is not
            // needed here.
            rotationLimiter.ClampRotation(player.transform.rotation, ref aim, out _);
            ikPoints.transform.rotation = aim;
            SetHandGoal(AvatarIKGoal.LeftHand, ikPoints.LeftHandPoint);
            SetHandGoal(AvatarIKGoal.RightHand, ikPoints.RightHandPoint);
        }

        public void AddListener(BaseEvent baseEvent, Action<BaseEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(BaseEvent baseEvent, Action<BaseEvent> action, EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        private void Update()
        {
            if (!IsPlayerAlive())
            {
                return;
            }

            // The vertical part is dropped so the body turns only about the up axis; the weapon
            // still aims with it in OnAnimatorIK.
            var flatLook = new Vector3(lookDirection.x, 0f, lookDirection.z);
            // LookRotation of a zero vector is not a valid rotation, so looking straight up or
            // down leaves the body as it is.
            if (flatLook != Vector3.zero)
            {
                // The body turns at most turnSpeed * deltaTime degrees a frame: 180 degrees a
                // second at 60 frames a second is 3 degrees.
                player.transform.rotation = Quaternion.RotateTowards(player.transform.rotation,
                    Quaternion.LookRotation(flatLook), turnSpeed * Time.deltaTime);
            }

            MoveAlongRoute();
        }

        private void MoveAlongRoute()
        {
            if (route == null)
            {
                return;
            }

            var point = route[routeIndex].position;
            player.transform.position = Vector3.MoveTowards(player.transform.position, point, moveSpeed * Time.deltaTime);
            // If the point is not reached yet, or it is reached with points left, the walk goes on
            // next frame. With two points, reaching the first makes routeIndex 1 and returns;
            // reaching the second makes it 2, the route's length, and the route ends.
            if (player.transform.position != point || ++routeIndex < route.Length)
            {
                return;
            }

            // Clearing route stops MoveAlongRoute until the next MoveOnRoute.
            route = null;
            animator.SetFloat(MoveSpeedParameter, 0f);
            scenarioManager.GetEventsProcessor().PlayerReachedFinalRoutePoint();
        }

        private void SetHP(float value)
        {
            hp = value;
            // Player event listeners hear the change before the scenario's tasks do.
            eventController.RaiseEvent(new PlayerHPChangedEvent());
            scenarioManager.GetEventsProcessor().PlayerHPChanged(hp);
        }

        private void Die()
        {
            // The ragdoll takes the model's pose at the moment of death, before the model goes
            // back to the pool.
            var ragdoll = poolManager.GetFromPool(ragdollPrefab);
            ragdoll.transform.position = player.transform.position;
            ragdoll.transform.rotation = player.transform.rotation;
            poolManager.ReturnToPool(player);
            // The route in progress is dropped along with the model.
            route = null;
            scenarioManager.GetEventsProcessor().PlayerDie();
        }

        private void SetHandGoal(AvatarIKGoal goal, Transform point)
        {
            // Weights of 1 put the hands fully on the grips instead of where the animation holds
            // them.
            animator.SetIKPositionWeight(goal, 1f);
            animator.SetIKRotationWeight(goal, 1f);
            animator.SetIKPosition(goal, point.position);
            animator.SetIKRotation(goal, point.rotation);
        }
    }
}
