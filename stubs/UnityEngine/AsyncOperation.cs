// Stand-in for the Unity engine: an operation that ends in a later frame (a scene load), written from what the game's code calls.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        internal void Complete()
        {
            isDone = true;
        }
    }
}
