using Brarorix.Concept.Round.Camera;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Scenario.Tasks
{
    /// <summary>
    /// Switches the game camera to one of its modes.
    /// </summary>
    public class CameraModeTask : BaseTask
    {
        [Inject] private ICameraManager cameraManager;

        [SerializeField] private string modeName;

        protected override void OnStart()
        {
            cameraManager.SetMode(modeName);
            Finish();
        }
    }
}
