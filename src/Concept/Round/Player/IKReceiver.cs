/*
 * Passes Unity's OnAnimatorIK callback, for each layer, to the IIKReactable that was set last;
 * while none is set, the callback does nothing.
 */
using UnityEngine;

namespace Brarorix.Concept.Round.Player
{
    public class IKReceiver : MonoBehaviour
    {
        private IIKReactable ikReactable;
        
        public void SetIKReactable(IIKReactable newIKReactable)
        {
            ikReactable = newIKReactable;
        }
    
        private void OnAnimatorIK(int layerIndex)
        {
            if (ikReactable != null)
            {
                ikReactable.OnAnimatorIK(layerIndex);
            }
        }
    }
}
