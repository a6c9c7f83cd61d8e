// Stand-in for the Unity engine: the renderer's assets (blank data: nothing is drawn) and Gizmos (editor drawing,
// which does nothing here), written from what the game's code calls.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
