/*
 * A VFX asset for effects placed in UI space. Each new renderer instance is parented under the
 * target RectTransform, and it is moved to the parameters' world position every time it plays. Any
 * parameters other than BaseUIVFXParameters throw WrongVFXParametersException.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    [CreateAssetMenu(menuName = "Visual Effects/Base UI effect")]
    public class BaseUIVFX : BaseVFX
    {
        public override void PlayEffect(VFXParameters incParameters)
        {
            if (!(incParameters is BaseUIVFXParameters))
            {
                throw new WrongVFXParametersException(GetType());
            }

            var _params = incParameters as BaseUIVFXParameters;
            GetInstanceInfo(incParameters);
            // The position is set on every play because an existing instance for the same key is
            // reused and may still sit at an older position.
            InstanceInfo.RendererController.gameObject.transform.position = _params.WorldPosition;
            InstanceInfo.RendererController.Play(incParameters);
            InstanceInfo.StartTime = Time.time;
        }

        protected override VFXInstanceInfo CreateVFXInstance(VFXParameters incParameters)
        {
            if (!(incParameters is BaseUIVFXParameters))
            {
                throw new WrongVFXParametersException(GetType());
            }

            var _params = incParameters as BaseUIVFXParameters;
            var _instanceInfo = base.CreateVFXInstance(incParameters);
            // Parenting happens only when a new instance is made; a reused instance keeps its
            // first parent.
            _instanceInfo.RendererController.gameObject.transform.parent = _params.TargetRect;
            _instanceInfo.RendererController.gameObject.transform.position = _params.WorldPosition;
            return _instanceInfo;
        }
    }
}
