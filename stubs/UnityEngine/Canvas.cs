// Stand-in for the Unity engine: Canvas and CanvasGroup, written from what the game's code calls.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
