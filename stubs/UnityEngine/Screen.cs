// Stand-in for the Unity engine: the screen, 1920 by 1080 in landscape, written from what the game's code calls.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft
    }

    public static class Screen
    {
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
    }
}
