/*
 * Spawns, moves and kills ambient pedestrians in areas near the player. Init sorts every
 * PedestriansArea into an active list or a disabled list by its distance to the player. Each
 * frame, Update spawns into active areas at random intervals, walks living pedestrians along their
 * route points and finishes dying ones. A slow pass every two seconds rerolls pedestrian states
 * and reactivates areas the player has come near. TransmitHit finds the container through the hit
 * part's ID, applies damage and starts the death when health runs out.
 */
using Brarorix.Concept.Round.Swarm;
using UnityEngine;
using Brarorix.Concept.Common.Pool;
using System.Collections.Generic;
using UnityEngine.AI;
using System.Linq;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.RemoteConfig;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Global.MobsData;

namespace Brarorix.Concept.Round.Pedestrians {
  [Singleton]
  public class PedestrianManager : MonoBehaviour, IPedestrianManager, IHitTransmitter {
    /// <summary>
    /// Upper bound, in seconds, of the random wait between spawn passes.
    /// </summary>
    const float MaxProcedDelay = 10f;
    const float SlowUpdatedeltaTime = 2f;
    /// <summary>
    /// Percentage of MaxHP at or below which a non-fatal hit also plays the damage effect.
    /// </summary>
    const float CriticalHealthPercent = 30f;
    /// <summary>
    /// Chance that a non-headshot death swaps in a separate death model instead of the regular die
    /// animation.
    /// </summary>
    const float DeathSpecialAnimationChance = 0.5f;
    /// <summary>
    /// Delay in seconds before a dead model or pedestrian object goes back to the pool.
    /// </summary>
    const float TimeToReturnToPool = 3f;

    /// <summary>
    /// An area counts as active while its center is closer than this to the player.
    /// </summary>
    [SerializeField]
    private float enableDistance = 100f;

    [Inject]
    private IPoolManager poolManager;
    [Inject]
    private IRemoteConfigManager remoteConfigManager;
    [Inject]
    private IPlayerManager playerManager;
    [Inject]
    private ISoundManager soundManager;
    [Inject]
    private IVFXManager visualEffectsManager;
    [Inject]
    private IPickUpManager pickUpManager;
    [Inject]
    private IScenarioManager scenarioManager;

    [SelectiveString("VisualEffect")]
    [SerializeField]
    private string damagedEffectType;
    [SelectiveString("VisualEffect")]
    [SerializeField]
    private string deathEffectType;
    [SelectiveString("VisualEffect")]
    [SerializeField]
    private string deathByHeadshotEffectType;
    [SelectiveString("VisualEffect")]
    [SerializeField]
    private string spawnVisualEffect;

    [SerializeField]
    private MobDatabase database;
    /// <summary>
    /// Range in seconds, from x to y, for the random time until a pedestrian's next state change.
    /// </summary>
    [SerializeField]
    private Vector2 changeStateDelay;

    /// <summary>
    /// Maps spawn IDs to containers so TransmitHit can go from a hit part to its pedestrian.
    /// </summary>
    private readonly Dictionary<int, PedestrianContainer> idToEnemyContainers 
      = new Dictionary<int, PedestrianContainer>();
    private readonly List<PedestrianContainer> containers 
      = new List<PedestrianContainer>();
    /// <summary>
    /// Pedestrians whose death has started but not finished; EndEnemyDie takes them out.
    /// </summary>
    private readonly List<PedestrianContainer> enemyInDeadState
      = new List<PedestrianContainer>();

    private PedestriansArea[] pedestriansAreas;
    private readonly List<PedestriansArea> pedestriansAreasToProceed
      = new List<PedestriansArea>();
    private readonly List<PedestriansArea> disabledPedestriansAreas
      = new List<PedestriansArea>();  
    /// <summary>
    /// Running counter used as the next spawn ID. It is only ever incremented, so IDs are not
    /// reused.
    /// </summary>
    private int spawnedPedestriansCount;

    /// <summary>
    /// Reused on every hit. It holds the damage effect on the chest and is switched to the death
    /// effect when a hit kills.
    /// </summary>
    private ParentedVFXParameters onDamageRecievedVisualEffects 
      = new ParentedVFXParameters();
    private SimpleDirectedVFXParameters onHeadshotVisualEffect
      = new SimpleDirectedVFXParameters();

    private SlowUpdateProc slowUpdateProc;

    /// <summary>
    /// Until this runs, the area lists are empty and slowUpdateProc is null, so Update spawns
    /// nothing and skips the slow pass.
    /// </summary>
    public void Init() {
      pedestriansAreas = FindObjectsOfType<PedestriansArea>();
      slowUpdateProc = new SlowUpdateProc(SlowUpdate, SlowUpdatedeltaTime);
      
      var playerPos = playerManager.GetCurrentPlayerPosition();
      foreach (var pedestrianArea in pedestriansAreas) {        
        if (Vector3.Distance(pedestrianArea.Center, playerPos)
          < enableDistance) {
          pedestriansAreasToProceed.Add(pedestrianArea);
        } else {
          disabledPedestriansAreas.Add(pedestrianArea);
        }
      }      
    }

    /// <summary>
    /// Hits on anything that is not a pedestrian part are ignored. Every hit plays hit sounds and
    /// the hit animation. At zero health or below, the death starts: a headshot gets the head
    /// effect and any other hit gets the death effect. Otherwise the damage effect plays only at
    /// critical health, for example at 60 HP or less when MaxHP is 200.
    /// </summary>
    public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint) {
      var enemyHittable = hittable as PedestrianHittable;
      if (enemyHittable == null) {
        return;
      }

      var container = idToEnemyContainers[enemyHittable.EnemyID];
      container.CurrentHP -= damage;
      container.AnimatorController
        .UpdateAnimationState(EnemyAnimationState.Hitted, -1, false);
      soundManager.Play("Hit/BulletHit", hitPoint);
      // The damage effect is parented to the chest bone here but is only played by the branches
      // below.
      onDamageRecievedVisualEffects.Set(damagedEffectType, 
        container.BonesHelper.Chest);
      soundManager.Play("Hit/Enemy", hitPoint);
      if (container.CurrentHP <= 0f && !container.IsDead) {
        // IsDead is checked above, so a second lethal hit on a dying pedestrian does not start the
        // death again.
        StartEnemyDie(container, enemyHittable.HittableType == HittableType.Head);
        visualEffectsManager.StopEffect(onDamageRecievedVisualEffects);
        if (enemyHittable.HittableType == HittableType.Head) {
          onHeadshotVisualEffect.Set(deathByHeadshotEffectType);
          onHeadshotVisualEffect.Set(container.BonesHelper.Head.position,
                                        Vector3.forward);
          visualEffectsManager.PlayEffect(onHeadshotVisualEffect);
        } else {
          onDamageRecievedVisualEffects.Set(deathEffectType);
          visualEffectsManager.PlayEffect(onDamageRecievedVisualEffects);
        }
      } else if(container.CurrentHP <= container.MaxHP / 100f * CriticalHealthPercent) {
        visualEffectsManager.PlayEffect(onDamageRecievedVisualEffects);
      }
    }

    /// <summary>
    /// Picks one of three deaths: a headshot animation variant, a pooled death model shown in place
    /// of the pedestrian (50% chance when the stats list any), or the default die animation. It
    /// then disables all colliders, marks the pedestrian dead, queues it for DeadSwarmUpdate, drops
    /// pickups and reports the kill.
    /// </summary>
    private void StartEnemyDie(PedestrianContainer container, bool byHeadshot) {
      if (container.IsDead)
        return;

      if (byHeadshot) {
        container.AnimatorController
          .UpdateAnimationState(EnemyAnimationState.Die, 2, true);
      } else if (container.Stats.DieModelPrefabList != null
                  && container.Stats.DieModelPrefabList.Count > 0
                  && Random.Range(0f, 1f) < DeathSpecialAnimationChance) {
        var model = container.Stats.DieModelPrefabList[
          Random.Range(0, container.Stats.DieModelPrefabList.Count)];
        var modelInstance = poolManager.GetFromPool(model);

        modelInstance.transform.position = container.InitedObject.transform.position;
        modelInstance.transform.rotation = container.InitedObject.transform.rotation;

        Animator modelAnimator = modelInstance.GetComponent<Animator>();
        // The death model's animation length is stored so DeadSwarmUpdate can time the end without
        // asking the hidden pedestrian's animator.
        float animLength = modelAnimator.GetCurrentAnimatorStateInfo(0).length;
        container.DeadAnimationLength = animLength;
        poolManager.ReturnToPoolWithDelay(modelInstance, animLength + TimeToReturnToPool);
        // The pedestrian object is hidden while the death model plays in its place; the container
        // still goes through EndEnemyDie later.
        container.InitedObject.SetActive(false);
      } else {
        container.AnimatorController
            .UpdateAnimationState(EnemyAnimationState.Die, -1, true);
      }

      for (int i = 0; i < container.HittableComponents.Length; i++) {
        var hittable = container.HittableComponents[i];
        hittable.HittableCollider.enabled = false;
      }

      container.IsDead = true;
      enemyInDeadState.Add(container);
      soundManager.Play("Enemy/Dying", container.Position);
      pickUpManager.DropPickUp(container.Stats.PickUpStuff.GetDropStuff(),
                               container.Position + Vector3.up);

      scenarioManager.GetEventsProcessor().EnemyKilled(container.EnemyType);
    }

    /// <summary>
    /// Each frame runs, in order: the time-gated slow pass, the time-gated spawn pass, movement,
    /// then finishing deaths.
    /// </summary>
    private void Update() {
      if (slowUpdateProc != null) {
        slowUpdateProc.ProceedOnFixedUpdate();
      }
      ProceedUpdate();
      MoveUpdate();
      DeadSwarmUpdate();
    }

    private float nextProceedUpdateTime = 0f;
    private void ProceedUpdate() {
      if (nextProceedUpdateTime > Time.time) {
        return;
      }
      // A random delay from 0 to 10 seconds, so spawn passes come at irregular intervals.
      nextProceedUpdateTime = Time.time + Random.Range(0f, MaxProcedDelay);

      var playerPos = playerManager.GetCurrentPlayerPosition();
      for (int i = 0; i < pedestriansAreasToProceed.Count; i++) {
        var pedestrianArea = pedestriansAreasToProceed[i];
        if (Vector3.Distance(pedestrianArea.Center, playerPos) > enableDistance) {
          disabledPedestriansAreas.Add(pedestrianArea);
          // Removing the current element shifts the rest down, and i-- keeps the next area from
          // being skipped.
          pedestriansAreasToProceed.Remove(pedestrianArea);
          i--;
        } else {
          // At most one pedestrian per area per pass, so an area fills up over several passes.
          if (pedestrianArea.Count < pedestrianArea.PedestrianMaxCount) {
            SpawnPedestrian(pedestrianArea.GetRandomName(), pedestrianArea);
          }
        }        
      }      
    }

    /// <summary>
    /// For each pedestrian whose change time has passed, this picks a state by casting a random
    /// index below the number of state names, then schedules the next change. Non-idle states set
    /// the move animation at once, using variant 1 for running and 0 otherwise.
    /// </summary>
    private void ChangeStateUpdate() {
      string[] stateNames = System.Enum.GetNames(typeof(PedestrianState));

      for(int i = 0; i < containers.Count; i++) {
        PedestrianContainer container = containers[i];
        if(container.NextPedestrianStateChangeTime <= Time.time) {
          container.CurrentState = (PedestrianState)Random.Range(0, stateNames.Length);
          container.NextPedestrianStateChangeTime = Time.time + 
            Random.Range(changeStateDelay.x, changeStateDelay.y);

          if(container.CurrentState != PedestrianState.Idle) {
            container.AnimatorController
              .UpdateAnimationState(EnemyAnimationState.Move,
                                    container.CurrentState == PedestrianState.Run ? 1 : 0,
                                    false);
          }
        }
      }
    }

    /// <summary>
    /// Living pedestrians either idle, wait until the animator allows moving, or step toward their
    /// current route point. Within 1 unit of that point they advance by MoveDirMultipler and wrap:
    /// forward past the last index goes to 0, and backward below 0 goes to the last index.
    /// </summary>
    private void MoveUpdate() {
      for(int i = 0; i < containers.Count; i++) {
        PedestrianContainer container = containers[i];
        if (container.IsDead)
          continue;

        if (container.CurrentState == PedestrianState.Idle) {
          container.AnimatorController
              .UpdateAnimationState(EnemyAnimationState.Idle, -1, false);
        } else if (!container.AnimatorController.InAvaibleToMoveState()) {
          container.AnimatorController
              .UpdateAnimationState(EnemyAnimationState.Move,
                                    container.CurrentState == PedestrianState.Run ? 1 : 0,
                                    false);
        } else {
          GameObject initedObject = container.InitedObject;
          Transform pointTransform = container.Area.RoutPoints[container.CurrentRoutePointID];
          // Only velocity.normalized is used next, so the speed factors here affect nothing but
          // the direction.
          Vector3 velocity = (pointTransform.position - initedObject.transform.position).normalized
            * container.Stats.MovementSpeed * Time.deltaTime *
            (container.CurrentState == PedestrianState.Run ? 1f : 0.25f);

          // The facing turns gradually toward the route point and the step follows the facing, so
          // the pedestrian curves toward the point instead of snapping to it.
          initedObject.transform.forward = Vector3.Lerp(initedObject.transform.forward, velocity.normalized,
                                                Time.deltaTime * container.Stats.MovementSpeed);
          // Each frame's step is MovementSpeed times deltaTime, scaled by 0.3 when not running.
          // With speed 4 and 0.02 s, that is 0.08 running and 0.024 walking.
          initedObject.transform.position += initedObject.transform.forward.normalized
            * container.Stats.MovementSpeed * Time.deltaTime *
            (container.CurrentState == PedestrianState.Run ? 1f : 0.3f);

          float distToEnd = Vector3.Distance(container.InitedObject.transform.position,
                                             pointTransform.position);
          if(distToEnd <= 1f) {
            container.CurrentRoutePointID+= container.MoveDirMultipler;
            if(container.MoveDirMultipler > 0 &&
              container.CurrentRoutePointID >= container.Area.RoutPoints.Length) {
              container.CurrentRoutePointID = 0;
            }
            if (container.MoveDirMultipler < 0 &&
              container.CurrentRoutePointID < 0) {
              container.CurrentRoutePointID = container.Area.RoutPoints.Length - 1;
            }
          }
        }
      }      
    }

    /// <summary>
    /// Runs every two seconds through slowUpdateProc. It rerolls pedestrian states and moves areas
    /// back to the active list once the player is within enableDistance.
    /// </summary>
    private void SlowUpdate() {

      ChangeStateUpdate();      

      var playerPos = playerManager.GetCurrentPlayerPosition();
      for (int i = 0; i < disabledPedestriansAreas.Count; i++) {
        var pedestrianArea = disabledPedestriansAreas[i];
        if (Vector3.Distance(pedestrianArea.Center, playerPos) < enableDistance) {
          pedestriansAreasToProceed.Add(pedestrianArea);
          disabledPedestriansAreas.Remove(pedestrianArea);
          i--;
        }
      }
    }

    /// <summary>
    /// Counts the pedestrian in its area first, then picks a random route point as the spawn
    /// position. It builds the container from the pooled model and its stats and scales health by
    /// the remote-config modifier. Finally it stamps the new ID on every hittable and re-enables
    /// their colliders.
    /// </summary>
    private void SpawnPedestrian(string enemyType, PedestriansArea area) {
      area.Count++;

      var enemyStats = GetEnemyByName(enemyType);
      var container = new PedestrianContainer();
      var locId = spawnedPedestriansCount;
      spawnedPedestriansCount++;

      container.CurrentRoutePointID = Random.Range(0, area.RoutPoints.Length);
      var spawnPosition = area.RoutPoints[container.CurrentRoutePointID]
        .position;
      soundManager.Play("SpawnFx/Simple", spawnPosition);

      // Even odds of walking the route backward.
      container.MoveDirMultipler = Random.Range(0, 2) != 0 ? -1 : 1;
      container.EnemyType = enemyType;
      container.Stats = enemyStats;
      container.InitedObject = poolManager.GetFromPool(enemyStats.ModelPrefab,
                                                       spawnPosition,
                                                       Quaternion.identity);
      container.HittableComponents = container.InitedObject
        .GetComponentsInChildren<PedestrianHittable>();
      container.AnimatorController = new EnemyAnimatorController(
        container.InitedObject.GetComponent<Animator>(),
        enemyStats.AttackSpeed,
        enemyStats.MovementAnimationSpeed);
      var healthModifier
        = (float)remoteConfigManager
          .GetDoubleValue(RemoteConfigParameterName.MobHealth);
      // For example, MaxHealth 100 with a modifier of 1.5 gives 150 for both current and max HP.
      container.CurrentHP = container.MaxHP
        = enemyStats.MaxHealth * healthModifier;
      container.BonesHelper 
        = container.InitedObject.GetComponent<BonesHelper>();
      container.IsDead = false;
      container.Area = area;

      for (int i = 0; i < container.HittableComponents.Length; i++) {
        var hittable = container.HittableComponents[i];
        // Every part gets the same ID, so any hit part leads to this container. The colliders are
        // turned back on because StartEnemyDie turns them off at death and pooled objects can be
        // reused.
        hittable.EnemyID = locId;
        hittable.HittableCollider.enabled = true;
      }

      idToEnemyContainers.Add(locId, container);
      containers.Add(container);

      if (!string.IsNullOrEmpty(spawnVisualEffect)) {
        var spawnEffect = new ParentedVFXParameters();
        spawnEffect.Set(spawnVisualEffect, container.InitedObject.transform);
        visualEffectsManager.PlayEffect(spawnEffect);
      }
    }

    private MobStats GetEnemyByName(string enemyName) {
      return database.GetMobStats(enemyName);
    }

    /// <summary>
    /// Records the start time the first frame a pedestrian is seen here and waits until a death
    /// animation length is known (-1 means not yet). The death ends once half that length has
    /// passed, so a 2-second animation ends after 1 second.
    /// </summary>
    private void DeadSwarmUpdate() {
      for(int i = 0; i < enemyInDeadState.Count; i++) {
        PedestrianContainer container = enemyInDeadState[i];
        if(container.EnterInDeadStateTime == -1f) {
          container.EnterInDeadStateTime = Time.time;
        }

        if(container.DeadAnimationLength == -1f) {
          container.DeadAnimationLength = container.AnimatorController.GetDeadAnimationLength();
          if(container.DeadAnimationLength == -1f) {
            continue;
          }
        }

        if(Time.time - container.EnterInDeadStateTime >
          (container.DeadAnimationLength/2f)) {
          EndEnemyDie(container);
        }
      }
    }

    /// <summary>
    /// Stops the move sound and removes the pedestrian from every tracking collection. It frees the
    /// area slot so ProceedUpdate can spawn again there, then returns the object to the pool after
    /// a delay.
    /// </summary>
    private void EndEnemyDie(PedestrianContainer container) {
      soundManager.Stop(container.MoveSoundId);
      idToEnemyContainers.Remove(container.ID);
      containers.Remove(container);
      enemyInDeadState.Remove(container);
      container.Area.Count--;
      poolManager.ReturnToPoolWithDelay(container.InitedObject, TimeToReturnToPool);
    }
  }
}
