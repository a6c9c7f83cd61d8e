using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Result
{
    /// <summary>
    /// Screen that shows the reward of a won round.
    /// </summary>
    public interface IWinView : IView, IBean
    {
        void ShowResult(MissionReward reward);
    }
}
