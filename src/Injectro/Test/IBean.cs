/*
 * Test beans used by scene tests, where each DoWork returns a fixed string naming its class so a
 * test can tell which implementation was injected. GlobalBean and GlobalBean2 inject each other
 * through their interfaces. InkoveOrderBeanBase checks the container's callback order at run time
 * and throws InjectroTestException when that order is broken.
 */
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Injectro.Test.Utils;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public class GlobalBean : MonoBehaviour, IGlobalBean
    {
        [Inject] public IGlobalBean2 globalBean2;

        public string DoWork()
        {
            return "GlobalBean.DoWork";
        }
    }

    public class GlobalBean2 : MonoBehaviour, IGlobalBean2
    {
        [Inject] private IGlobalBean globalBean;

        public string DoWork()
        {
            return "GlobalBean2.DoWork";
        }
    }

    public class GlobalPrototypeBean : MonoBehaviour, IGlobalPrototypeBean
    {
        [Inject] public IGlobalBean2 globalBean2;
        [Inject] public InjectroContext context;

        public string DoWork()
        {
            return "GlobalPrototypeBean.DoWork";
        }
    }

    public class HierarchyBean : MonoBehaviour, IHierarchyBean
    {
        [Inject] public IProtoOne ProtoOne;
        [Inject] public ITestBean TestBean;

        public string DoWork()
        {
            return "HierarchyBean.DoWork";
        }
    }

    /// <summary>
    /// Requires [Inject] fields to be set before PostResolved, and PostResolved to run before Unity
    /// calls Start. The two counters are left at 1 for tests to read.
    /// </summary>
    [PostResolveDependency(typeof(ITestBeanTwo))]
    public class InkoveOrderBeanBase : MonoBehaviour, IPostResolved, IPreReturned
    {
        [Inject] public ITestBeanTwo attrBeanInject;

        [Inject] private ITestBeanTwo privateAttrBeanInject;

        public ITestBeanTwo PrivateAttrBeanInject => privateAttrBeanInject;

        public int postResolveInvoke;
        public int startInvoke;

        public void PostResolved()
        {
            postResolveInvoke = 1;
            if (attrBeanInject == null)
                throw new InjectroTestException("[Inject] value should be set already, but not. FAILED");
        }

        private void Start()
        {
            startInvoke = 1;
            if (postResolveInvoke != 1)
                throw new InjectroTestException("PostResolved() should be called before Start(), but not. FAILED");
        }

        /// <summary>
        /// Clears the flag, so postResolveInvoke is 1 only between a PostResolved call and the next
        /// PreReturned.
        /// </summary>
        public void PreReturned()
        {
            postResolveInvoke = 0;
        }
    }

    public class InkoveOrderBean : InkoveOrderBeanBase
    {
    }

    /// <summary>
    /// Unlike InkoveOrderBean, this subclass carries a PostResolveDependency attribute that names
    /// no types.
    /// </summary>
    [PostResolveDependency]
    public class InkoveOrderBean2 : InkoveOrderBeanBase
    {
    }
}
