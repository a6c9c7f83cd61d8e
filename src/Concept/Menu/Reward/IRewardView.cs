using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Menu.Reward
{
	/// <summary>
	/// Pop-up that lists the rewards the player has just received.
	/// </summary>
	public interface IRewardView : IView, IBean
	{
		void OpenWithSingleReward(GoodsType goodType, int count);
		void OpenWithRewards(Dictionary<GoodsType, int> rewards);
		void DisplayReward(Sprite icon, string count);
	}
}
