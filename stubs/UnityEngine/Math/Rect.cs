// Stand-in for the Unity engine: the Rect value type, written from what the game's code calls.
namespace UnityEngine
{
    // (x, y) is the minimum corner.
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; }
        public float y { get; }
        public float width { get; }
        public float height { get; }

        public Vector2 size => new Vector2(width, height);
        public Vector2 min => new Vector2(x, y);
    }
}
