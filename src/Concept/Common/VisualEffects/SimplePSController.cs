/*
 * Forwards Emit, Play and Stop to one particle system, emitting a single particle per Emit and
 * ignoring the parameters.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class SimplePSController : BaseVFXRendererController
    {
        [SerializeField]
        private ParticleSystem ParticleSystem = default;

        public override void Emit(VFXParameters p)
        {
            ParticleSystem.Emit(1);
        }

        public override void Play(VFXParameters p)
        {
            ParticleSystem.Play();
        }

        public override void Stop()
        {
            ParticleSystem.Stop();
        }
    }
}
