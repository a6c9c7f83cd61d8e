/*
 * Renders a shot tracer by emitting one particle whose lifetime is scaled from the requested
 * tracer length.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class ShotTracerRendererController : BaseVFXRendererController
    {
        [SerializeField]
        private ParticleSystem ParticleSystem = default;

        public override void Emit(VFXParameters p)
        {
            if (!(p is ShotTracerVFXParameters))
            {
                throw new WrongVFXParametersException(GetType());
            }

            var incParameters = p as ShotTracerVFXParameters;
            
            var main = ParticleSystem.main;
            // Lifetime is length divided by the speed multiplier; length 100 with multiplier 50
            // gives 2 s, so a particle moving at that speed covers the tracer length.
            main.startLifetime = incParameters.length / main.startSpeedMultiplier;
            ParticleSystem.Emit(1);
        }
    }
}
