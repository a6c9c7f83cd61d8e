/*
 * Event payload with the current level, the progress within it and the progress needed to finish
 * it.
 */
using Brarorix.Concept.Common;

namespace Brarorix.Concept.Menu.Level
{
    public class LevelChangeEvent : BaseEvent
    {
        public int Level;
        public float Progress;
        public float Threshold;
    }
}
