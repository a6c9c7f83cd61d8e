using System;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// Base of the bosses: holds the boss's health and its target, the player, and the listener of
	/// its counted actions. A boss dies when its health runs out; its death starts with
	/// StartBossDie and ends with EndBossDie, after which it is dead.
	/// </summary>
	public abstract class BaseBoss : MonoBehaviour
	{
		[SerializeField]
		private GameObject bossPrefab;
		[SerializeField]
		private float maxHealth = 1000f;

		private IPlayerManager playerManager;
		private float currentHealth;

		/// <summary>
		/// The model the boss takes from the pool.
		/// </summary>
		protected GameObject BossPrefab => bossPrefab;
		protected IBossFinishAction BossFinishAction { get; private set; }
		/// <summary>
		/// Where the boss attacks: the player's position.
		/// </summary>
		protected Vector3 TargetPosition => playerManager.GetCurrentPlayerPosition();
		public bool IsDead { get; private set; }

		public abstract Enum GetActionEnum();

		public abstract void MoveOnRoute(Transform[] route);

		/// <summary>
		/// A count of -1 repeats the action without limit.
		/// </summary>
		public abstract void StartActionByID(int id, int count = -1);

		/// <summary>
		/// Readies the boss for a new fight at full health.
		/// </summary>
		public virtual void Init(InjectroContext context, IBossFinishAction finishAction, Vector3 position, Quaternion rotation)
		{
			BossFinishAction = finishAction;
			playerManager = context.GetBean<IPlayerManager>();
			currentHealth = maxHealth;
			IsDead = false;
		}

		public abstract void SetLookAtDirection(Vector3 direction);

		public abstract Transform GetBossTransform();

		/// <summary>
		/// Takes the damage off the boss's health and starts its death when none is left.
		/// </summary>
		public virtual void BossHit(Hittable hittable, float damage, Vector3 hitPoint)
		{
			if (IsDead)
			{
				return;
			}

			currentHealth -= damage;
			if (currentHealth <= 0f)
			{
				StartBossDie();
			}
		}

		public abstract void Celebrate();

		/// <summary>
		/// Death has begun, however it was caused: no health is left.
		/// </summary>
		protected virtual void StartBossDie()
		{
			currentHealth = 0f;
		}

		protected virtual void EndBossDie()
		{
			IsDead = true;
		}
	}
}
