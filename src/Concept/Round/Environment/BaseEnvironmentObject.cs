/*
 * A hittable scene object with an ID that EnvironmentManager assigns, plus hit sound and effect
 * names.
 */
using Brarorix.Concept.Round.Swarm;
using UnityEngine;


namespace Brarorix.Concept.Round.Environment
{
    public class BaseEnvironmentObject : Hittable
    {
        public int ObjectID;
        [SelectiveString("SoundTypes")]
        public string HitSoundType;
        [SelectiveString("VisualEffect")]
        public string HitVisualEffect;
    }
}
