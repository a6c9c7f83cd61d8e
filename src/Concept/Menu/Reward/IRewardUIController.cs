using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Reward
{
	/// <summary>
	/// Logic of the reward pop-up: turns a reward into the icon and text the view shows.
	/// </summary>
	public interface IRewardUIController : IUIController, IBean
	{
		/// <summary>
		/// For weapons and upgrades the count is the id of the weapon.
		/// </summary>
		void DisplayReward(GoodsType goodType, int count);
	}
}
