/*
 * Mutable position and direction for SimpleDirectedEffect. The identificator stays 0 unless it is
 * set through the base two-argument Set.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class SimpleDirectedVFXParameters : VFXParameters
    {
        public Vector3 Position = default;
        public Vector3 Direction = default;

        public SimpleDirectedVFXParameters() : base()
        { }

        public SimpleDirectedVFXParameters(string type) : base(type)
        { }

        public void Set(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }

        /// <summary>
        /// Hides the base Set(string) and has the same effect on EffectType.
        /// </summary>
        public new void Set(string type)
        {
            EffectType = type;
        }
    }
}
