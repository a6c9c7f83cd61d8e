// Stand-in for the Unity engine: keyboard input, whose keys a host or test presses, written from what the game's code calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        Space,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> pressedAtFrame = new Dictionary<KeyCode, int>();

        /// <summary>Presses or releases a key: what the player's device would do.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressedAtFrame[key] = Time.frameCount + 1;
            }
            else if (!down)
            {
                held.Remove(key);
            }
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>True during the first frame after the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => pressedAtFrame.TryGetValue(key, out var frame) && frame == Time.frameCount;
    }
}
