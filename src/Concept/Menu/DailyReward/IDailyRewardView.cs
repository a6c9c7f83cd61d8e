using System.Collections.Generic;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.DailyReward {
    /// <summary>
    /// Daily reward pop-up: the day cards of the week, the timer to the next claim and the offline
    /// error.
    /// </summary>
    public interface IDailyRewardView : IView, IBean {
        void SetRewards(List<DayRewardInfo> rewardByDayList);
        void SetInternetError();
        void Clear();
        void SetRewardAvailable(bool isAvailable);
        void SetTimer(string timerText);
    }
}
