using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.VisualEffects
{
    /// <summary>
    /// Plays and stops the configured visual effects, chosen by the type name in the parameters.
    /// </summary>
    public interface IVFXManager : IBean
    {
        void PlayEffect(VFXParameters incParameters);
        void StopEffect(VFXParameters incParameters);
    }
}
