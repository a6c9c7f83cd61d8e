/*
 * An environment object with hit points; EnvironmentManager destroys it at zero, playing its
 * destroy sound and effect.
 */
using Brarorix.Concept.Round.Swarm;
using UnityEngine;


namespace Brarorix.Concept.Round.Environment
{
    public class BreakingEnvironmentObject : BaseEnvironmentObject
    {
        public float MaxHP;
        [SelectiveString("SoundTypes")]
        public string DestroySoundType;
        [SelectiveString("VisualEffect")]
        public string DestroyVisualEffect;
    }
}
