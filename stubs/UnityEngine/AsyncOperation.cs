// Stand-in for the Unity engine: an operation that ends in a later frame (a scene load), written from what the game's code calls.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; private set; }

        /// <summary>While false, a scene load waits at 0.9 progress.</summary>
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }
}
