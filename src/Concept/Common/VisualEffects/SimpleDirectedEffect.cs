/*
 * Plays an effect at a position and facing a direction taken from SimpleDirectedVFXParameters,
 * reusing the instance for the key. Parameters of any other type throw
 * WrongVFXParametersException.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    [CreateAssetMenu(menuName = "Visual Effects/Hit")]
    public class SimpleDirectedEffect : BaseVFX
    {
        public override void PlayEffect(VFXParameters incParameters)
        {
            if (!(incParameters is SimpleDirectedVFXParameters))
            {
                throw new WrongVFXParametersException(GetType());
            }

            var _params = incParameters as SimpleDirectedVFXParameters;
            GetInstanceInfo(incParameters);
            // Position and facing are set before Play on every call, since a reused instance keeps
            // its last pose.
            InstanceInfo.RendererController.gameObject.transform.position = _params.Position;
            InstanceInfo.RendererController.gameObject.transform.forward = _params.Direction;
            InstanceInfo.RendererController.Play(incParameters);
            InstanceInfo.StartTime = Time.time;
        }
    }
}
