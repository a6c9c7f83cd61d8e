namespace Brarorix.Concept.Round.Camera
{
    /// <summary>
    /// The names of the game camera's behaviour modes, as ICameraManager.SetMode takes them.
    /// </summary>
    public static class CameraBehaviourNames
    {
        public const string BasicCameraName = "BasicCamera";
        public const string HardFollowName = "HardFollow";
        public const string ControllableOrbitCameraName = "ControllableOrbitCamera";
    }
}
