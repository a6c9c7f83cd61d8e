using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Level
{
    /// <summary>
    /// Pop-up shown when the player reaches a new level.
    /// </summary>
    public interface ILevelUpView : IView, IBean
    {
        void UpdateLevel(int level, float progress, float nextThreshold);
        void UpdateReward(int rewardValue);
    }
}
