using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Camera
{
    /// <summary>
    /// Owns the round's cameras: the main game camera with its switchable behaviour modes and the
    /// camera that draws the UI.
    /// </summary>
    public interface ICameraManager : IBean
    {
        UnityEngine.Camera GetUICamera();
        UnityEngine.Camera GetMainCamera();
        Vector3 GetGameCameraForward();
        Ray GetShootRay();
        void SetMode(string modeName);
        /// <summary>
        /// The transform the game camera follows, such as the player.
        /// </summary>
        void SetFollowTarget(Transform target);
    }
}
