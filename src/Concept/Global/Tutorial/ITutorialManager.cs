using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Tutorial
{
    /// <summary>
    /// Leads the player through the tutorial steps, hearing from the agents on the UI elements
    /// each step points at.
    /// </summary>
    public interface ITutorialManager : IPostResolved, IBean
    {
        void TutorialAgentResolved(BaseTutorialAgent agent);
        void TutorialAgentProcessed(BaseTutorialAgent agent);
        void TutorialAgentFocus(BaseTutorialAgent agent);
        void TutorialAgentFocusLost(BaseTutorialAgent agent);
        void SkipTutorial();
        bool IsTutorialShowing();
    }
}
