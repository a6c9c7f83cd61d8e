using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Scenario;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// Holds the round's boss: takes it from the pool, passes it the scenario's orders and the hits
	/// on it, keeps it looking at the player, and reports the end of its counted actions and its
	/// death to the scenario's events.
	/// </summary>
	[Singleton]
	public class BossManager : MonoBehaviour, IBossManager, IBossFinishAction
	{
		[Inject]
		private IPoolManager poolManager;
		[Inject]
		private IScenarioManager scenarioManager;
		[Inject]
		private IPlayerManager playerManager;
		[Inject]
		private InjectroContext context;

		private BaseBoss currentBoss;

		/// <summary>
		/// Init takes the boss's model from the pool too.
		/// </summary>
		public void SpawnBoss(BaseBoss boss, Vector3 position, Quaternion rotation)
		{
			currentBoss = poolManager.GetFromPool(boss);
			currentBoss.Init(context, this, position, rotation);
		}

		public void MoveOnRoute(Transform[] route)
		{
			if (currentBoss != null)
			{
				currentBoss.MoveOnRoute(route);
			}
		}

		public void StartActionByID(int id, int count = -1)
		{
			if (currentBoss != null)
			{
				currentBoss.StartActionByID(id, count);
			}
		}

		/// <summary>
		/// The origin while there is no boss.
		/// </summary>
		public Vector3 GetBossPosition()
		{
			return currentBoss == null || currentBoss.GetBossTransform() == null ? Vector3.zero : currentBoss.GetBossTransform().position;
		}

		public void PlayerLose()
		{
			if (currentBoss != null)
			{
				currentBoss.Celebrate();
			}
		}

		public void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint)
		{
			if (currentBoss != null && hittable is BossHittable)
			{
				currentBoss.BossHit(hittable, damage, hitPoint);
			}
		}

		public void OnFinishCountedActions()
		{
			scenarioManager.GetEventsProcessor().BossFinishActions();
		}

		/// <summary>
		/// A boss that has died is reported once and goes back to the pool.
		/// </summary>
		private void Update()
		{
			if (currentBoss == null)
			{
				return;
			}

			if (currentBoss.IsDead)
			{
				poolManager.ReturnToPool(currentBoss);
				currentBoss = null;
				scenarioManager.GetEventsProcessor().BossDie();
				return;
			}

			if (currentBoss.GetBossTransform() != null)
			{
				currentBoss.SetLookAtDirection(playerManager.GetCurrentPlayerPosition() - GetBossPosition());
			}
		}
	}
}
