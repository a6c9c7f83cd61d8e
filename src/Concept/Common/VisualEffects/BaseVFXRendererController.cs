/*
 * Base for renderer components driven by BaseVFX. Each hook does nothing unless a subclass
 * overrides it, so calls a renderer does not support are ignored.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    public abstract class BaseVFXRendererController : MonoBehaviour
    {
        public virtual void Emit(VFXParameters p)
        {
        }
        public virtual void Play(VFXParameters p)
        {
        }
        public virtual void Stop()
        {
        }
    }
}
