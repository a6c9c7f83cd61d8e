// Stand-in for the Unity engine: the Ray value type, written from what the game's code calls.
namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            rayDirection = direction.normalized;
        }

        public Vector3 origin { get; }

        // Always stored normalized.
        public Vector3 direction => rayDirection;
    }
}
