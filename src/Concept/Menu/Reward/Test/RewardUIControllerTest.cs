using System.Collections;
using System.Collections.Generic;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Menu.Reward.Test
{
#if UNITY_EDITOR
	public class RewardUIControllerTest: BaseLoadSceneForTest
	{
		protected override string SceneName => "RewardUIControllerTestScene";

		[UnityTest]
		public IEnumerator Try_Draw_Rewards()
		{
			var itemManager = TestUtils.Mock<IItemManager>();
			var weaponManager = TestUtils.Mock<IWeaponManager>();

			weaponManager.GetWeaponWithMaxUpgrades(Arg.Any<int>()).Returns(new WeaponConfig(), new WeaponConfig());
			yield return LoadScene();
			var controller = context.GetBean<IRewardUIController>();
			var view = context.GetBean<IRewardView>();

			var testRewards = new Dictionary<GoodsType, int>();
			testRewards.Add(GoodsType.Money, 1);
			testRewards.Add(GoodsType.Crystalls, 2);
			testRewards.Add(GoodsType.BoughtWeapons, 3);
			foreach (var reward in testRewards)
			{
				controller.DisplayReward(reward.Key, reward.Value);
			}

			controller.DisplayReward(GoodsType.Grenades, 5);
			
			itemManager.Received().GetItemConfig(GoodsType.Money);
			itemManager.Received().GetItemConfig(GoodsType.Crystalls);
			itemManager.DidNotReceive().GetItemConfig(GoodsType.BoughtWeapons);
			weaponManager.Received().GetWeaponWithMaxUpgrades(3);
			view.Received(testRewards.Count+1).DisplayReward(Arg.Any<Sprite>(), Arg.Any<string>());
		}
	}
#endif
}
