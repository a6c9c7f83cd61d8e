using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Boss
{
	/// <summary>
	/// Spawns the round's boss, passes it orders and hits, and tells it when the player has lost.
	/// </summary>
	public interface IBossManager : IHitTransmitter, IBean
	{
		void SpawnBoss(BaseBoss boss, Vector3 position, Quaternion rotation);
		void MoveOnRoute(Transform[] route);
		/// <summary>
		/// A count of -1 repeats the action without limit.
		/// </summary>
		void StartActionByID(int id, int count = -1);
		Vector3 GetBossPosition();
		void PlayerLose();
	}
}
