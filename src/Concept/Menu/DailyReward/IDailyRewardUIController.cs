using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.DailyReward {
    /// <summary>
    /// Logic of the daily reward pop-up: the week and day reached and the claim of the day's rewards.
    /// </summary>
    public interface IDailyRewardUIController : IUIController, IPostResolved, IBean {
        void GetRewardButtonPressed();
    }
}
