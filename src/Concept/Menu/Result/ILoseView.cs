using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Result
{
    /// <summary>
    /// Screen that shows the reward of a lost round.
    /// </summary>
    public interface ILoseView : IView, IBean
    {
        void ShowResult(MissionReward reward);
    }
}
