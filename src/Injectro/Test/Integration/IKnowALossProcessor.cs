/*
 * Bean contract that receives a lost GameObject together with a bean.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Integration
{
    public interface IKnowALossProcessor : IBean
    {
        void KnowALoss(GameObject lossGameObject, IBean lossBean);
    }
}
