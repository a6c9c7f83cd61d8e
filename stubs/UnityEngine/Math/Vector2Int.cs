// Stand-in for the Unity engine: the Vector2Int value type, written from what the game's code calls.
namespace UnityEngine
{
    public struct Vector2Int
    {
        public int x;
        public int y;
    }
}
