/*
 * A test bean with two injected fields that returns a fixed string from DoWork and counts each
 * PreReturned call in a public field.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public class PrototypeBean : AbstractPrototypeBean, IProtoOne, IPreReturned
    {
        [Inject]
        public IHierarchyBean HierarchyBean;

        [Inject] 
        public PrototypeBean2 beanOnInactiveGameObject;

        public int PreReturnedInvokeCount = 0;
        public override string DoWork()
        {
            return "PrototypeBean.DoWork";
        }

        public void PreReturned()
        {
            PreReturnedInvokeCount++;
        }
    }

    /// <summary>
    /// Abstract base that makes its subclasses IBean MonoBehaviours and leaves DoWork for them to
    /// supply.
    /// </summary>
    public abstract class AbstractPrototypeBean : MonoBehaviour, IBean
    {
        public abstract string DoWork();
    }
}
