using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.DailyReward {
    /// <summary>
    /// Tells whether the daily reward can be claimed.
    /// </summary>
    public interface IDailyRewardManager : IBean {
        bool RewardAvalible();
    }
}
