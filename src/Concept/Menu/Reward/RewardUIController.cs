using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.Items;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Reward
{
	/// <summary>
	/// Shows a weapon or upgrade reward with the picture of the fully upgraded weapon and a count of
	/// one, any other reward with its item icon and count.
	/// </summary>
	[Singleton]
	public class RewardUIController : BaseUIController, IRewardUIController
	{
		[Inject]
		private IRewardView rewardView;
		[Inject]
		private IItemManager itemManager;
		[Inject]
		private IWeaponManager weaponManager;

		public void DisplayReward(GoodsType goodType, int count)
		{
			switch (goodType)
			{
				case GoodsType.BoughtWeapons:
				case GoodsType.BoughtUpgrades:
					rewardView.DisplayReward(weaponManager.GetWeaponWithMaxUpgrades(count).Sprite, "1");
					break;
				default:
					// A goods type without an item config is shown with its count alone.
					rewardView.DisplayReward(itemManager.GetItemConfig(goodType)?.Icon, count.ToString());
					break;
			}
		}
	}
}
