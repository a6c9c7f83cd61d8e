/*
 * Emits a tracer from the parameters' position along their direction, reusing the instance found
 * for the key. Parameters of any other type throw WrongVFXParametersException.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    [CreateAssetMenu(menuName = "Visual Effects/Shot tracer")]
    public class ShotTracerVFX : BaseVFX
    {
        public override void EmitEffect(VFXParameters incParameters)
        {
            if (!(incParameters is ShotTracerVFXParameters))
            {
                throw new WrongVFXParametersException(GetType());
            }

            var _params = incParameters as ShotTracerVFXParameters;
            GetInstanceInfo(incParameters);
            // The pose is applied before Emit, so the particle starts from the new pose rather
            // than from the previous shot's.
            InstanceInfo.RendererController.gameObject.transform.position = _params.position;
            InstanceInfo.RendererController.gameObject.transform.forward = _params.direction;
            InstanceInfo.RendererController.Emit(incParameters);
            InstanceInfo.StartTime = Time.time;
        }
    }
}
