/*
 * A test component that only counts its KnowALoss and PostResolved callbacks in public fields; its
 * DoWork does nothing.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    /// <summary>
    /// Bean for <see cref="PrototypeBean"/>
    /// </summary>
    [PostResolveDependency(new System.Type[] {})]
    public class PrototypeBean2 : MonoBehaviour, IKnowALoss, IPostResolved
    {
        // Starts at zero and goes up by one per PostResolved call, so a value of 1 means the
        // callback ran once.
        public int PostResolvedInvokeCount = 0;
        public int KnowALossCall = 0;

        public void KnowALoss(GameObject lossGameObject, IBean lossBean)
        {
            KnowALossCall++;
        }

        public void DoWork()
        {
            
        }

        public void PostResolved()
        {
            PostResolvedInvokeCount += 1;
        }        
    }
}
