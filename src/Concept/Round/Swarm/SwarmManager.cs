using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.MobsData;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Path;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// The enemy swarm: enemies taken from the pool walk the path map to the scenario's enemy
    /// target, keep apart from each other and off the sectors that cannot be walked and the
    /// dynamic obstacles, attack the player once they reach the target, stand still a moment on
    /// each hit, and die when their health runs out.
    /// </summary>
    [Singleton]
    public class SwarmManager : MonoBehaviour, ISwarmManager
    {
        /// <summary>
        /// Seconds an enemy stands still after a hit; a hit also restarts its attack.
        /// </summary>
        const float HitStallTime = 0.5f;
        /// <summary>
        /// Extra seconds a dead enemy stays out after it is removed at half its death clip.
        /// </summary>
        const float TimeToReturnToPool = 3f;
        /// <summary>
        /// Radians between two enemies of a wave on the spawn spiral.
        /// </summary>
        const float SpawnSpiralAngle = 2.4f;

        [Inject]
        private IPoolManager poolManager;
        [Inject]
        private IRemoteConfigManager remoteConfigManager;
        [Inject]
        private IPathManager pathManager;
        [Inject]
        private IScenarioManager scenarioManager;
        [Inject]
        private IPlayerManager playerManager;
        [Inject]
        private ISoundManager soundManager;
        [Inject]
        private IVFXManager visualEffectsManager;

        [SerializeField]
        private MobDatabase database;
        [SelectiveString("VisualEffect")]
        [SerializeField]
        private string hitEffectType;

        /// <summary>
        /// Ids come from spawnedEnemiesCount and are never reused.
        /// </summary>
        private readonly Dictionary<int, EnemyContainer> idToEnemyContainers = new Dictionary<int, EnemyContainer>();
        private readonly List<EnemyContainer> containers = new List<EnemyContainer>();
        private readonly List<EnemyContainer> enemyInDeadState = new List<EnemyContainer>();
        private readonly Dictionary<int, List<EnemyContainer>> sectorToEnemies = new Dictionary<int, List<EnemyContainer>>();
        private readonly List<KeyValuePair<Vector3, float>> dynamicObstacles = new List<KeyValuePair<Vector3, float>>();
        private List<int> aroundSectors = new List<int>();
        private int spawnedEnemiesCount;
        private readonly SimpleDirectedVFXParameters hitEffect = new SimpleDirectedVFXParameters();

        /// <summary>
        /// The wave comes out around the position, on a spiral, so that no two enemies start in
        /// one place.
        /// </summary>
        public void SpawnEnemy(string enemyType, Vector3 position, Quaternion rotation, int count, string spawnVisualEffect = null)
        {
            soundManager.Play("SpawnFx/Simple", position);
            for (var i = 0; i < count; i++)
            {
                var stats = database.GetMobStats(enemyType);
                var angle = i * SpawnSpiralAngle;
                var offset = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * (stats.Radius * 2f * Mathf.Sqrt(i));
                var container = new EnemyContainer {ID = spawnedEnemiesCount++, EnemyType = enemyType, Stats = stats};
                container.InitedObject = poolManager.GetFromPool(stats.ModelPrefab, position + offset, rotation);
                container.HittableComponents = container.InitedObject.GetComponentsInChildren<SwarmHittable>();
                container.AnimatorController = new EnemyAnimatorController(container.InitedObject.GetComponent<Animator>(),
                    stats.AttackSpeed, stats.MovementAnimationSpeed);
                container.CurrentHP = stats.MaxHealth * (float) remoteConfigManager.GetDoubleValue(RemoteConfigParameterName.MobHealth);
                // Colliders are turned back on, since death turned them off on pooled objects.
                foreach (var hittable in container.HittableComponents)
                {
                    hittable.EnemyID = container.ID;
                    hittable.HittableCollider.enabled = true;
                }

                idToEnemyContainers.Add(container.ID, container);
                containers.Add(container);
                if (!string.IsNullOrEmpty(spawnVisualEffect))
                {
                    visualEffectsManager.PlayEffect(new ParentedVFXParameters(spawnVisualEffect, container.InitedObject.transform));
                }
            }
        }

        public void AddDynamicObstacle(Vector3 position, float radius)
        {
            dynamicObstacles.Add(new KeyValuePair<Vector3, float>(position, radius));
        }

        public void GetEnemiesIDInRadius(Vector3 center, float radius, out List<int> enemiesID)
        {
            enemiesID = new List<int>();
            foreach (var container in containers)
            {
                if (!container.IsDead && Vector3.Distance(container.Position, center) <= radius)
                {
                    enemiesID.Add(container.ID);
                }
            }
        }

        /// <summary>
        /// Null for an enemy that is gone.
        /// </summary>
        public EnemyContainerInfo GetEnemyContainerInfoByID(int id)
        {
            return idToEnemyContainers.TryGetValue(id, out var container) ? new EnemyContainerInfo(container) : null;
        }

        /// <summary>
        /// Hits on anything but a living swarm enemy are ignored. A killing hit on the head counts
        /// as a headshot.
        /// </summary>
        public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint)
        {
            var enemyHittable = hittable as SwarmHittable;
            if (enemyHittable == null || !idToEnemyContainers.TryGetValue(enemyHittable.EnemyID, out var container) || container.IsDead)
            {
                return;
            }

            container.CurrentHP -= damage;
            container.StallEndTime = Time.time + HitStallTime;
            container.AttackStartTime = -1f;
            container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Hitted, -1, false);
            soundManager.Play("Hit/Enemy", hitPoint);
            hitEffect.Set(hitEffectType);
            hitEffect.Set(hitPoint, (hitPoint - container.Position).normalized);
            visualEffectsManager.PlayEffect(hitEffect);
            if (container.CurrentHP <= 0f)
            {
                StartEnemyDie(container, enemyHittable.HittableType == HittableType.Head);
            }
        }

        private void StartEnemyDie(EnemyContainer container, bool byHeadshot)
        {
            container.IsDead = true;
            container.EnterInDeadStateTime = Time.time;
            // Die variant 2 is the headshot death.
            container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Die, byHeadshot ? 2 : -1, true);
            foreach (var hittable in container.HittableComponents)
            {
                hittable.HittableCollider.enabled = false;
            }

            enemyInDeadState.Add(container);
            soundManager.Play("Enemy/Dying", container.Position);
            var events = scenarioManager.GetEventsProcessor();
            events.EnemyKilled(container.EnemyType);
            if (byHeadshot)
            {
                events.HeadshotPerformed(container.EnemyType);
            }
        }

        private void Update()
        {
            FillSectors();
            foreach (var container in containers)
            {
                if (!container.IsDead)
                {
                    MoveUpdate(container);
                }
            }

            DeadSwarmUpdate();
        }

        private void FillSectors()
        {
            foreach (var enemies in sectorToEnemies.Values)
            {
                enemies.Clear();
            }

            foreach (var container in containers)
            {
                var sector = pathManager.GetSector(container.Position);
                if (!sectorToEnemies.TryGetValue(sector, out var enemies))
                {
                    sectorToEnemies[sector] = enemies = new List<EnemyContainer>();
                }

                if (!container.IsDead)
                {
                    enemies.Add(container);
                }
            }
        }

        private void MoveUpdate(EnemyContainer container)
        {
            if (Time.time < container.StallEndTime)
            {
                return;
            }

            var position = container.Position;
            var toTarget = scenarioManager.GetEnemyTargetPosition() - position;
            toTarget.y = 0f;
            if (toTarget.magnitude <= container.Stats.AttackRange)
            {
                AttackUpdate(container, toTarget);
                return;
            }

            container.AttackStartTime = -1f;
            if (!container.AnimatorController.InAvaibleToMoveState())
            {
                container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Move, -1, false);
                return;
            }

            // Off the map, or where the map has no way, the enemy heads straight for the target.
            var direction = pathManager.GetDirection(position);
            if (direction == Vector3.zero)
            {
                direction = toTarget.normalized;
            }

            aroundSectors.Clear();
            pathManager.GetAroundSectorsNonAlloc(pathManager.GetSector(position), ref aroundSectors);
            var velocity = Vector3.ClampMagnitude(direction + Separation(container), 1f);
            velocity = AvoidObstacles(container, velocity) * container.Stats.MovementSpeed;
            if (velocity == Vector3.zero)
            {
                return;
            }

            position += velocity * Time.deltaTime;
            var height = pathManager.GetHeight(position);
            if (height != DirectionsMap.NoHeight)
            {
                position.y = height;
            }

            container.Position = position;
            container.InitedObject.transform.rotation = Quaternion.LookRotation(velocity);
        }

        /// <summary>
        /// Turns to the target and hits the player once per attack, an attack lasting one over the
        /// attack speed seconds.
        /// </summary>
        private void AttackUpdate(EnemyContainer container, Vector3 toTarget)
        {
            if (toTarget != Vector3.zero)
            {
                container.InitedObject.transform.rotation = Quaternion.LookRotation(toTarget);
            }

            if (container.AttackStartTime >= 0f)
            {
                if (Time.time - container.AttackStartTime < 1f / container.Stats.AttackSpeed)
                {
                    return;
                }

                playerManager.HitPlayer(container.Stats.AttackDamage, container.Position);
            }

            container.AttackStartTime = Time.time;
            container.AnimatorController.UpdateAnimationState(EnemyAnimationState.Attack, -1, true);
        }

        /// <summary>
        /// The push away from the enemies of the sectors around that stand closer than both radii.
        /// </summary>
        private Vector3 Separation(EnemyContainer container)
        {
            var push = Vector3.zero;
            for (var i = 0; i < aroundSectors.Count; i++)
            {
                // A sector listed twice is counted once.
                if (aroundSectors.IndexOf(aroundSectors[i]) < i || !sectorToEnemies.TryGetValue(aroundSectors[i], out var enemies))
                {
                    continue;
                }

                foreach (var other in enemies)
                {
                    var minDistance = container.Stats.Radius + other.Stats.Radius;
                    var away = container.Position - other.Position;
                    away.y = 0f;
                    var distance = away.magnitude;
                    if (other == container || distance >= minDistance)
                    {
                        continue;
                    }

                    // Two enemies in one place part along a direction each takes from its id.
                    if (distance < 0.001f)
                    {
                        away = new Vector3(Mathf.Cos(container.ID), 0f, Mathf.Sin(container.ID));
                    }

                    push += away.normalized * (2f * (1f - distance / minDistance));
                }
            }

            return push;
        }

        /// <summary>
        /// Near a sector that cannot be walked or a dynamic obstacle, the part of the velocity that
        /// leads into it is taken away, so that the enemy slides around it; one already inside is
        /// pushed out.
        /// </summary>
        private Vector3 AvoidObstacles(EnemyContainer container, Vector3 velocity)
        {
            var sectorRadius = pathManager.GetSectorSize() * 0.75f;
            foreach (var sector in aroundSectors)
            {
                if (!pathManager.IsSectorWalkable(sector))
                {
                    velocity = Avoid(container, velocity, pathManager.GetSectorPosition(sector), sectorRadius);
                }
            }

            foreach (var obstacle in dynamicObstacles)
            {
                velocity = Avoid(container, velocity, obstacle.Key, obstacle.Value);
            }

            return velocity;
        }

        private static Vector3 Avoid(EnemyContainer container, Vector3 velocity, Vector3 center, float radius)
        {
            var reach = radius + container.Stats.Radius;
            var away = container.Position - center;
            away.y = 0f;
            var distance = away.magnitude;
            // The margin is more than an enemy walks in a frame.
            if (distance >= reach + container.Stats.Radius || distance < 0.001f)
            {
                return velocity;
            }

            var normal = away / distance;
            var inward = Vector3.Dot(velocity, normal);
            if (inward < 0f)
            {
                var length = velocity.magnitude;
                velocity -= normal * inward;
                // Head-on, the enemy turns to the side it already leans to (left when none).
                var side = new Vector3(-normal.z, 0f, normal.x);
                if (Vector3.Dot(velocity, side) < 0f)
                {
                    side = -side;
                }

                velocity = (velocity + side * (length - velocity.magnitude)).normalized * length;
            }

            if (distance < reach)
            {
                velocity += normal * (1f - distance / reach);
            }

            return velocity;
        }

        private void DeadSwarmUpdate()
        {
            for (var i = enemyInDeadState.Count - 1; i >= 0; i--)
            {
                var container = enemyInDeadState[i];
                if (container.DeadAnimationLength < 0f)
                {
                    // -1 until the animator has started the death clip.
                    container.DeadAnimationLength = container.AnimatorController.GetDeadAnimationLength();
                }

                // The enemy is removed at half its death clip and pooled a while later.
                if (container.DeadAnimationLength >= 0f && Time.time - container.EnterInDeadStateTime >= container.DeadAnimationLength / 2f)
                {
                    enemyInDeadState.RemoveAt(i);
                    idToEnemyContainers.Remove(container.ID);
                    containers.Remove(container);
                    poolManager.ReturnToPoolWithDelay(container.InitedObject, TimeToReturnToPool);
                }
            }
        }
    }
}
