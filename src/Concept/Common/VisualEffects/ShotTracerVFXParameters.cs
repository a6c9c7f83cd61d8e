/*
 * Mutable tracer parameters holding a start position, a direction and a length, meant to be reused
 * between shots through Set.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class ShotTracerVFXParameters : VFXParameters
    {
        public Vector3 position = default;
        public Vector3 direction = default;
        public float length = default;

        public ShotTracerVFXParameters() : base()
        { }

        /// <summary>
        /// Identificator stays 0 here, so in a non-singleton effect every tracer built this way
        /// with the same type shares one key: the type followed by "0".
        /// </summary>
        public ShotTracerVFXParameters(string type) : base(type)
        { }

        /// <summary>
        /// Changes only the shot data; the type and identificator keep their values.
        /// </summary>
        public void Set(Vector3 position, Vector3 direction, float length)
        {
            this.position = position;
            this.direction = direction;
            this.length = length;
        }

        public void Set(string type, int identificator, Vector3 position, Vector3 direction, float length)
        {
            EffectType = type;
            InstanceIdentificator = identificator;
            this.position = position;
            this.direction = direction;
            this.length = length;
        }
    }
}
