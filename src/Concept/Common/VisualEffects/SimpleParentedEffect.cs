/*
 * Attaches each new renderer instance under the parameters' parent Transform at zero local
 * position and rotation, so the effect follows that parent. Parameters of any other type throw
 * WrongVFXParametersException.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    [CreateAssetMenu(menuName = "Visual Effects/Parented effect")]
    public class SimpleParentedEffect : BaseVFX
    {
        protected override VFXInstanceInfo CreateVFXInstance(VFXParameters incParameters)
        {
            if (!(incParameters is ParentedVFXParameters))
            {
                throw new WrongVFXParametersException(GetType());
            }

            var _params = incParameters as ParentedVFXParameters;
            var instanceInfo = base.CreateVFXInstance(incParameters);
            // This runs only when an instance is created, so with a singleton effect the first
            // parent keeps the instance even when later parameters name another one.
            instanceInfo.RendererController.gameObject.transform.parent = _params.Parent;
            instanceInfo.RendererController.gameObject.transform.localPosition = Vector3.zero;
            instanceInfo.RendererController.gameObject.transform.localRotation = Quaternion.identity;
            return instanceInfo;
        }
    }
}
