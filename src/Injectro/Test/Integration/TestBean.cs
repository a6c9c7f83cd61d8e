/*
 * A MonoBehaviour that hands each KnowALoss call, with the lost GameObject and bean, on to an
 * injected processor; the derived class adds nothing.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration
{
    public class KnowALossBean : MonoBehaviour, IKnowALoss
    {
        [Inject]
        private IKnowALossProcessor processor;
            
        public void KnowALoss(GameObject lossGameObject, IBean lossBean)
        {
            processor.KnowALoss(lossGameObject, lossBean);
        }
    }

    public class KnowALossProto : KnowALossBean
    {
        
    }
}
