/*
 * Play-mode tests that load a boss test scene, spawn the boss through IBossManager and wait for
 * visible results. They check that all route triggers are reached, that a given number of player
 * hits land, and that the expected clip plays after a player loss or a lethal hit. Most tests run
 * at ten times normal speed. The pool and player managers are mocked through TestUtils before the
 * scene loads. TearDown resets the time scale so a failed or timed-out test does not leave the
 * game sped up.
 */
using System.Collections;
using System.Linq;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.Boss;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Player.Test;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Round.Boss.Test
{
	public class BossManagerTest:BaseLoadSceneForTest
	{
		/// <summary>
		/// Each read builds a new mock. The boss overload returns its argument. The GameObject
		/// overload moves the given object to the requested position and rotation and returns that
		/// same object rather than a pooled copy, and a null object yields null.
		/// </summary>
		private IPoolManager mokedPoolManager
		{
			get
			{
				IPoolManager moked = TestUtils.Mock<IPoolManager>();
				moked.GetFromPool(Arg.Any<BaseBoss>())
					.Returns(info => info[0]);

				moked.GetFromPool(Arg.Any<GameObject>(), Arg.Any<Vector3>(), Arg.Any<Quaternion>()).Returns(info =>
					{
						GameObject go = info[0] as GameObject;

						if(go == null)
						{
							return null;
						}

						go.transform.position = (Vector3)info[1];
						go.transform.rotation = (Quaternion)info[2];
						return go;
					});

				return moked;
			}
		}

		protected override string SceneName
		{
			get
			{
				return "BossTestScene";
			}
		}

		[UnityTest,Timeout(30000)]
		public IEnumerator BossManager_MoveTest()
		{
			var poolManager = mokedPoolManager;
			yield return LoadScene();
			var bossTestStuff = Object.FindObjectOfType<BossManagerTestStuff>();
			var bossManager = context.GetBean<IBossManager>();

			var triggers = new System.Collections.Generic.List<TestTrigger>();
			// Ten times speed shortens the wait; the 30 s timeout fails the test if the triggers
			// are never all reached.
			Time.timeScale = 10f;
			var route = bossTestStuff.Rout;

			// Only route points that carry a TestTrigger are waited on.
			foreach(var point in route)
			{
				var trigger = point.GetComponent<TestTrigger>();
				if(trigger)
				{
					triggers.Add(trigger);
				}
			}

			bossManager.SpawnBoss(bossTestStuff.Boss, bossTestStuff.SpawnPoint.position, bossTestStuff.SpawnPoint.rotation);
			bossManager.MoveOnRoute(bossTestStuff.Rout);

			while(!triggers.All(point => point.TriggerChecked))
			{
				yield return new WaitForEndOfFrame();
			}
			Time.timeScale = 1f;
			yield return null;
		}

		[UnityTest, Timeout(20000)]
		public IEnumerator BossManager_DoActionTest_SimpleBoss_MeleeAttack()
		{
			var poolManager = mokedPoolManager;
			var playerManager = TestUtils.Mock<IPlayerManager>();
			yield return LoadScene();
			var bossTestStuff = Object.FindObjectOfType<BossManagerTestStuff>();
			var bossManager = context.GetBean<IBossManager>();
			var actionCount = 2;
			Time.timeScale = 10f;
			// Each player hit decrements the counter that the loop below waits on.
			playerManager.When(manager => manager.HitPlayer(Arg.Any<float>(), Arg.Any<Vector3>())).Do((info) => actionCount--);
			// The returned position is read once, here, before the boss spawns.
			playerManager.GetCurrentPlayerPosition().Returns(bossManager.GetBossPosition());
			bossManager.SpawnBoss(bossTestStuff.Boss, bossTestStuff.SpawnPoint.position, bossTestStuff.SpawnPoint.rotation);
			// The first phase is counted: two actions should deliver two hits.
			bossManager.StartActionByID(0, actionCount);

			while(actionCount > 0)
			{
				yield return new WaitForEndOfFrame();
			}

			// Argument order makes this check that the counter is at or below zero.
			Assert.GreaterOrEqual(0, actionCount);
			actionCount = 10;
			// Without a count the action is unlimited, so the test waits for ten more hits.
			bossManager.StartActionByID(0);

			while(actionCount > 0)
			{
				yield return new WaitForEndOfFrame();
			}

			Assert.GreaterOrEqual(0, actionCount);
			Time.timeScale = 1f;
			yield return null;
		}

		[UnityTest]
		public IEnumerator BossManager_PlayerDieTest_SimpleBoss()
		{
			var poolManager = mokedPoolManager;
			yield return LoadScene();
			var bossTestStuff = Object.FindObjectOfType<BossManagerTestStuff>();
			var bossManager = context.GetBean<IBossManager>();
			bossManager.SpawnBoss(bossTestStuff.Boss, bossTestStuff.SpawnPoint.position, bossTestStuff.SpawnPoint.rotation);
			bossManager.PlayerLose();
			var animator = bossTestStuff.SimpleBossModel.GetComponent<Animator>();
			yield return new WaitForSeconds(0.5f);
			// Half a second gives the animator time to switch clips before the first clip on layer
			// 0 is read.
			Assert.That(animator.GetCurrentAnimatorClipInfo(0)[0].clip.name, Is.EqualTo("idle(looped)"));
		}

		[UnityTest]
		public IEnumerator BossManager_BossDieTest_SimpleBoss()
		{
			var poolManager = mokedPoolManager;
			yield return LoadScene();
			var bossTestStuff = Object.FindObjectOfType<BossManagerTestStuff>();
			var bossManager = context.GetBean<IBossManager>();
			bossManager.SpawnBoss(bossTestStuff.Boss, bossTestStuff.SpawnPoint.position, bossTestStuff.SpawnPoint.rotation);
			// The damage is far above any expected health, so one hit should kill the boss.
			bossManager.TransmitHit(bossTestStuff.SimpleBossModel.GetComponent<BossHittable>(), 100000f, Vector3.zero);
			var animator = bossTestStuff.SimpleBossModel.GetComponent<Animator>();
			yield return new WaitForSeconds(0.5f);
			Assert.That(animator.GetCurrentAnimatorClipInfo(0)[0].clip.name, Is.EqualTo("death1"));
		}

		[TearDown]
		public void ResetTimeScale()
		{
			Time.timeScale = 1f;
		}
	}
}
