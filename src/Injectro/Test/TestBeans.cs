/*
 * Test beans are MonoBehaviour components whose methods return fixed strings naming their class,
 * so a test can tell which one it got. Their [Inject] fields cover each shape an injection takes
 * here: a class, an interface, an array, an ICollection, the InjectroContext itself, the bean's
 * own class, and cycles between [Singleton] beans. The closing interfaces declare no members and
 * only extend IBean.
 */
using System.Collections.Generic;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    public class TestBean : MonoBehaviour, ITestBean
    {
        public string DoWork()
        {
            return "DoWork";
        }

        public string DoWork2()
        {
            return "DoWork2";
        }
    }

    public class TestBeanTwo : MonoBehaviour, ITestBeanTwo
    {
        public GameObject PrefabWithSlaveBean3;

        public string DoWorkForTwo()
        {
            return "DoWorkForTwo";
        }
    }

    /// <summary>
    /// [Singleton] makes each component of this class in a context's scene a bean. Its fields ask
    /// for the same bean by class and by interface, and for every ITestBeanTwo twice, once as an
    /// array and once as an ICollection.
    /// </summary>
    [Singleton]
    public class SingletonBeanWithInjects : MonoBehaviour, IBean
    {
        [Inject] public TestBean TestBean;
        [Inject] public ITestBean TestBeanByInterface;
        [Inject] public ITestBeanTwo[] TestBeanTwoArray;
        [Inject] public ICollection<ITestBeanTwo> TestBeanTwoCollection;

        public string DoWork()
        {
            return "singletonBeanWithInjects.DoWork";
        }
    }

    public class SlaveBean2 : MonoBehaviour, ISlaveBean
    {
        public virtual string DoWork()
        {
            return "SlaveBean2.DoWork";
        }
    }

    /// <summary>
    /// This class overrides DoWork from SlaveBean2, so both classes answer as ISlaveBean but return
    /// different strings. Its context field asks for the InjectroContext itself.
    /// </summary>
    public class SlaveBean : SlaveBean2
    {
        [Inject] public InjectroContext context;

        public override string DoWork()
        {
            return "SlaveBean.DoWork";
        }
    }

    public class SlaveBean3 : MonoBehaviour, ISlaveBean
    {
        public string DoWork()
        {
            return "SlaveBean3.DoWork";
        }
    }

    public class PrototypeBean3 : MonoBehaviour, IPrototypeBean3
    {
        [Inject] public IGlobalBean globalBean;
        [Inject] public ISingletonBean singletonBean;

        public string DoWork()
        {
            return "PrototypeBean3.DoWork";
        }
    }

    public interface ICollectionInject : IBean
    {
    }

    /// <summary>
    /// Each of the three ICollectionInject classes asks for an array of the interface it implements
    /// and for its own class, so the bean is a candidate for its own fields.
    /// </summary>
    public class CollectionInjectBean : MonoBehaviour, ICollectionInject
    {
        [Inject] public ICollectionInject[] arrayBeans;
        [Inject] public CollectionInjectBean self;
    }

    public class CollectionInjectProto : MonoBehaviour, ICollectionInject
    {
        [Inject] public ICollectionInject[] arrayBeans;
        [Inject] public CollectionInjectProto self;
    }

    public class CollectionInjectSlave : MonoBehaviour, ICollectionInject
    {
        [Inject] public ICollectionInject[] arrayBeans;
        [Inject] public CollectionInjectSlave self;
    }
}

namespace Brarorix.Injectro.Test.SingletonAnnotation
{
    public interface IOnSceneBean : IBean
    {
    }

    public interface IInsideBean : IBean
    {
    }

    /// <summary>
    /// OnSceneBean and InsideBean inject each other, and so do InsideBean and SaBean. None of them
    /// has a PostResolveDependency attribute, so these field types set a cyclic post-resolve order.
    /// </summary>
    [Singleton]
    public class OnSceneBean : MonoBehaviour, IOnSceneBean
    {
        [Inject] public IInsideBean insideBean;
        [Inject] public ISaBean saBean;
    }

    /// <summary>
    /// Like OnSceneBean but without [Singleton]: the scene scan does not register it.
    /// </summary>
    public class OnSceneBean2 : MonoBehaviour, IBean
    {
    }

    [Singleton]
    public class InsideBean : MonoBehaviour, IInsideBean
    {
        [Inject] public OnSceneBean onSceneBean;
        [Inject] public ISaBean saBean;
    }

    [Singleton]
    public class SaBean : MonoBehaviour, ISaBean
    {
        /// <summary>
        /// The field is private but marked [Inject], and GetBean returns whatever it received.
        /// </summary>
        [Inject] private IInsideBean insideBean;

        public IInsideBean GetBean()
        {
            return insideBean;
        }
    }
}

namespace Brarorix.Injectro.Test.Integration.Hooks
{
    public interface IHooksBean : IBean
    {
    }

    public interface IHooksProto : IBean
    {
    }
}

namespace Brarorix.Injectro.Test.Integration.InitGlobalContext
{
    public interface IInitableGlobalBean : IBean
    {
    }

    public interface IInitiatorLocalBean : IBean
    {
    }
}
