using UnityEngine;

namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// Told once when a prototype bean it watches (InjectroContext.MakeBeanKnowALoss) is returned.
    /// </summary>
    public interface IKnowALoss
    {
        void KnowALoss(GameObject lossGameObject, IBean lossBean);
    }
}
