/*
 * Scene component that holds the spawn point, boss, model and route the boss tests look up.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Boss.Test
{
	public class BossManagerTestStuff:MonoBehaviour
	{
		public Transform SpawnPoint;
		public BaseBoss Boss;
		public GameObject SimpleBossModel;
		public Transform[] Rout;
	}
}
