/*
 * Drives a pooled boss model each frame: Update runs the current action, advances route movement
 * and finishes the death delay, in that order. Actions come from StartActionByID with an optional
 * count. Melee attacks use MeleeAttakStuff for timing and damage and SimpleBossAnimatorController
 * for clips, and BossMovementAssistant shares that same controller for movement. A counted action
 * reports through BossFinishAction when its count runs out. Hits taken accumulate damage and play
 * a stun animation once a threshold is reached.
 */
using UnityEngine;
using System;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Concept.Global.Sound;
using Brarorix.Injectro.Core;


namespace Brarorix.Concept.Round.Boss
{
	public class SimpleBoss : BaseBoss
	{
		[SerializeField]
		private MeleeAttakStuff meleeAttakStuff;
		[SerializeField]
		private HitStuff hitStuff;
		[SerializeField]
		private MovementAssistantSettings movementAssistantSettings;
		[SerializeField]
		private AnimationClip summoningAnimationClip;

		[SerializeField]
		private float dieDelay = 3f;
		[SerializeField]
		private float stunDamageThreashold;

		private enum SimpleBossState
		{
			Default,
			Death,
			Celebrate
		}

		private IPoolManager poolManager;
		private IPlayerManager playerManager;
		private ISoundManager soundManager;
		private IVFXManager visualEffectsManager;

		private Transform currentBossTransform;
		private BossMovementAssistant bossMovementAssistant;
		private SimpleBossAnimatorController animatorController;

		private SimpleBossActionTypes currentActionState = SimpleBossActionTypes.None;
		/// <summary>
		/// -1 means no limit, 0 means no further actions, and a positive value is the number of
		/// actions left.
		/// </summary>
		private int actionCount = -1;
		private bool isProseedCountedAction;
		private float startBossDieTime;
		private SimpleBossState simpleBossState;

		private SimpleDirectedVFXParameters effectParams = new SimpleDirectedVFXParameters();
		private float accumulatedDamage;

		public override Enum GetActionEnum()
		{
			return currentActionState;
		}

		public override void MoveOnRoute(Transform[] route)
		{
			if(bossMovementAssistant == null)
			{
				return;
			}

			bossMovementAssistant.SetRoute(route);
		}


		public override void StartActionByID(int id, int count = -1)
		{
			// Ids that are not values of SimpleBossActionTypes are ignored, leaving the current
			// action and count unchanged.
			if(!Enum.IsDefined(typeof(SimpleBossActionTypes), id))
			{
				return;
			}

			currentActionState = (SimpleBossActionTypes)id;
			actionCount = count;
			// Only a positive count leads to the finish callback later; -1 runs the action until
			// another one is started.
			isProseedCountedAction = actionCount > 0;
		}

		public override void Init(InjectroContext context, IBossFinishAction finishAction, Vector3 position, Quaternion rotation)
		{
			base.Init(context, finishAction, position, rotation);

			poolManager = context.GetBean<IPoolManager>();
			playerManager = context.GetBean<IPlayerManager>();
			soundManager = context.GetBean<ISoundManager>();
			visualEffectsManager = context.GetBean<IVFXManager>();

			// Releases any model from an earlier Init before a new one is taken from the pool.
			ReturnToPoolBossModel();
			currentBossTransform = poolManager.GetFromPool(BossPrefab, position, rotation).transform;
			Animator animator = currentBossTransform.GetComponent<Animator>();
			if(animator == null)
			{
				throw new Exception("Boss object doesn't have animator");
			}

			// The movement assistant receives this same controller, so both drive one Animator.
			animatorController = new SimpleBossAnimatorController(animator);
			bossMovementAssistant = new BossMovementAssistant(animatorController, context, currentBossTransform, movementAssistantSettings);
			// MaxValue keeps ProceedDie from ending the death before StartBossDie records a real
			// start time.
			startBossDieTime = float.MaxValue;
			simpleBossState = SimpleBossState.Default;
		}

		public override void SetLookAtDirection(Vector3 direction)
		{
			if(bossMovementAssistant == null)
			{
				return;
			}
			
			bossMovementAssistant.SetLookAtDirection(direction);
		}

		public override Transform GetBossTransform()
		{
			return currentBossTransform;
		}

		public override void BossHit(Hittable hittable, float damage, Vector3 hitPoint)
		{
			base.BossHit(hittable, damage, hitPoint);
			soundManager.Play("Hit/BulletHit", hitPoint, 1f);


			accumulatedDamage += damage;
			// Damage keeps accumulating while a stun is refused and resets only when one plays.
			// E.g. with a threshold of 50 and hits of 20, the third hit brings the total to 60,
			// plays a stun and resets it to 0.
			if(hitStuff.HitAvailable() && bossMovementAssistant.GetMoveState() != MoveState.SlowDown  && accumulatedDamage >= stunDamageThreashold)
			{
				animatorController.AnimateHit(hitStuff.GetRandomAnimation(hittable.HittableType));
				accumulatedDamage = 0;
			}
		}

		protected override void EndBossDie()
		{
			base.EndBossDie();
			ReturnToPoolBossModel();
		}

		protected override void StartBossDie()
		{
			// Guards against starting the death twice, which would restart the die delay.
			if(IsDead || simpleBossState == SimpleBossState.Death)
			{
				return;
			}

			base.StartBossDie();
			startBossDieTime = Time.time;
			simpleBossState = SimpleBossState.Death;

			animatorController.SetAnimatorState(BossAnimationState.Die);
		}

		public override void Celebrate()
		{
			simpleBossState = SimpleBossState.Celebrate;
			animatorController.SetAnimatorState(BossAnimationState.Celebrate);
		}

		private void ReturnToPoolBossModel()
		{
			if(currentBossTransform == null)
			{
				return;
			}

			poolManager.ReturnToPool(currentBossTransform);
			// Clearing the reference turns later calls into no-ops, so both EndBossDie and Init
			// can call this.
			currentBossTransform = null;
		}

		private void Update()
		{
			ProceedAction();
			MovementAssistantUpdate();
			ProceedDie();
		}

		private void ProceedAction()
		{
			if(!ActionAvailable())
			{
				return;
			}

			switch(currentActionState)
			{
				case SimpleBossActionTypes.MeleeAttak:
					ProceedMeleeAttak();
					break;
				case SimpleBossActionTypes.SummonMinions:
					ProceedSummoning();
					break;
				case SimpleBossActionTypes.None:
				default:
					break;
			}
		}

		private void ProceedDie()
		{
			if(IsDead)
			{
				return;
			}

			// E.g. a death started at 10 s with dieDelay 3 ends on the first frame at or after 13
			// s.
			if(Time.time - startBossDieTime >= dieDelay)
			{
				EndBossDie();
			}
		}
			
		private void ProceedMeleeAttak()
		{
			// Both hit resolution and new attacks wait until the movement assistant reports no
			// movement.
			if(bossMovementAssistant.GetMoveState() != MoveState.None)
			{
				return;
			}

			// A pending hit lands once its scheduled time passes. This check runs before the
			// new-attack check so that the attack gate sees the hit as confirmed.
			if(!meleeAttakStuff.AttackHitConfirmed && meleeAttakStuff.HitConfirmeTime <= Time.time)
			{
				AttakHit();
			}

			var position = GetBossTransform().position;
			// The distance is measured from the boss model to TargetPosition.
			if(!meleeAttakStuff.MeleeAttakAvailable(Time.time, Vector3.Distance(position, TargetPosition)))
			{
				return;
			}

			// A null clip (no configured animations) still fires the action trigger with whatever
			// clip is already in the slot.
			animatorController.StartAction(meleeAttakStuff.StartAttackHit());
		}

		private void ProceedSummoning()
		{
			if(bossMovementAssistant.GetMoveState() != MoveState.None)
			{
				return;
			}
				
			// Each call starts the summon clip and consumes one count, so it repeats on every
			// frame while the boss stands still and count remains.
			animatorController.StartAction(summoningAnimationClip);
			SubstructActionCount();
		}

		private void AttakHit()
		{
			var position = GetBossTransform().position;
			playerManager.HitPlayer(meleeAttakStuff.GetDamage(), position);
			// One parameter object is reused for every hit rather than allocated each time.
			effectParams.Set(meleeAttakStuff.HitVisualEffect);
			// The offset is in the model's local space, so the effect follows the boss's position
			// and facing.
			effectParams.Position = GetBossTransform().TransformPoint(meleeAttakStuff.EffectLocalOffset);
			effectParams.Direction = GetBossTransform().forward;
			visualEffectsManager.PlayEffect(effectParams);
			soundManager.Play(meleeAttakStuff.HitSoundEffect, position, 1f);
			meleeAttakStuff.AttackHitConfirmed = true;
			SubstructActionCount();
		}

		private void MovementAssistantUpdate()
		{
			// Route movement stops once the boss is dying or celebrating.
			if(bossMovementAssistant == null || simpleBossState != SimpleBossState.Default)
			{
				return;
			}

			bossMovementAssistant.MovementOnRouteUpdate();
		}

		private bool ActionAvailable()
		{
			return actionCount != 0 && !IsDead && simpleBossState == SimpleBossState.Default;
		}

		private void SubstructActionCount()
		{
			if(actionCount > 0)
			{
				actionCount--;
			}

			// Fires once, because the flag is cleared, and never for an unlimited count. E.g. with
			// a count of 2, two hits take it 2→1→0, the callback fires and ActionAvailable then
			// blocks further actions.
			if(actionCount == 0 && isProseedCountedAction)
			{
				BossFinishAction.OnFinishCountedActions();
				isProseedCountedAction = false;
			}
		}
	}

	/// <summary>
	/// Wraps the boss Animator in an AnimatorOverrideController built from its current controller,
	/// so clips can be swapped into the "Action" and "Hit" slots at runtime. Animator parameters
	/// are set through cached hashes.
	/// </summary>
	public class SimpleBossAnimatorController : IBossAnimatorController
	{
		private const string ActionAnimationClipName = "Action";
		private const string HitAnimationClipName = "Hit";

		private readonly Animator mainAnimator;
		private readonly AnimatorOverrideController animatorOverrideController;

		private AnimationClip lastActionAnimationClip;
		private AnimationClip lastHitAnimationClip;

		private int animationStateHash;
		private int moveSpeedHash;
		private int actionSpeedHash;

		private int celebrateTypeHash;
		private int dieTypeHash;

		private int hittedHash;

		private int proseedActionHash;

		public SimpleBossAnimatorController(Animator animator)
		{
			mainAnimator = animator;
			animatorOverrideController = new AnimatorOverrideController(mainAnimator.runtimeAnimatorController);
			mainAnimator.runtimeAnimatorController = animatorOverrideController;
			animatorOverrideController.name = "OverridedAnimator";

			InitHashes();
		}

		public void StartAction(AnimationClip clip)
		{
			// The override is written only when the clip changes; a null clip keeps the previous
			// one.
			if(clip != null && !clip.Equals(lastActionAnimationClip))
			{
				animatorOverrideController[ActionAnimationClipName] = clip;
				lastActionAnimationClip = clip;
			}

			StartAction();
		}

		public void SetAnimatorState(BossAnimationState state)
		{
			mainAnimator.SetInteger(animationStateHash, (int)state);
		}
			
		public void SetActionSpeed(float speed)
		{
			mainAnimator.SetFloat(actionSpeedHash, speed);
		}

		public void StartAction()
		{
			SetAnimatorState(BossAnimationState.Action);
			// Setting the state and firing the trigger together moves the animator into the Action
			// state.
			mainAnimator.SetTrigger(proseedActionHash);
		}

		public void UpdateMoveVector(Vector2 moveVector)
		{
			// Only the x component is used, as the move speed.
			mainAnimator.SetFloat(moveSpeedHash, moveVector.x);
		}
			
		public void AnimateHit()
		{
			mainAnimator.SetTrigger(hittedHash);
		}
			
		public void AnimateHit(AnimationClip clip)
		{
			if(clip != null && !clip.Equals(lastHitAnimationClip))
			{
				animatorOverrideController[HitAnimationClipName] = clip;
				lastHitAnimationClip = clip;
			}

			AnimateHit();
		}

		public	void AnimatorControllerUpdate(){}

		protected void InitHashes() 
		{
			animationStateHash = Animator.StringToHash("AnimationState");
			moveSpeedHash = Animator.StringToHash("MoveSpeed");
			actionSpeedHash = Animator.StringToHash("ActionSpeed");

			// The hit trigger parameter shares its name with the hit clip slot.
			hittedHash = Animator.StringToHash(HitAnimationClipName);
			proseedActionHash = Animator.StringToHash("ProseedAction");
		}
	}
}
