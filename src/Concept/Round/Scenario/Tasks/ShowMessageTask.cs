using Brarorix.Concept.Round.GameUI;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Shows a message on the game screen for its time; the message is a localization key.
    /// </summary>
    public class ShowMessageTask : BaseTask
    {
        [Inject] private IGameUIController gameUIController;

        [SerializeField] private string message;
        [SerializeField] private float duration = 3f;

        protected override void OnStart()
        {
            gameUIController.ShowMessage(message, duration);
            Finish();
        }
    }
}
