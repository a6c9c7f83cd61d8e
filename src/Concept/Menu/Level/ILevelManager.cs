using Brarorix.Concept.Common;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Menu.Level
{
    /// <summary>
    /// The player level built from the total experience; raises a LevelChangeEvent on every change.
    /// </summary>
    public interface ILevelManager : IEventController<LevelChangeEvent>, IPostResolved, IBean
    {
        int GetLevel();
        float GetProgress();
        float GetThreshold();
        void AddExp(int exp);
    }
}
