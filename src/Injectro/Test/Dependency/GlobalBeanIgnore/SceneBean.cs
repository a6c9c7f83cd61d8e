using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test.Dependency.GlobalBeanIgnore
{
    /// <summary>
    /// PostResolved on this bean must wait until GlobalBean is resolved.
    /// </summary>
    [PostResolveDependency(typeof(GlobalBean))]
    public class SceneBean : MonoBehaviour, IPostResolved, IBean
    {
        //should be available right after load scenes, because was set as a dependency here
        public bool Postresolved { get; private set; }

        /// <summary>
        /// Stays false until the container calls PostResolved.
        /// </summary>
        public SceneBean()
        {
            Postresolved = false;
        }

        public void PostResolved()
        {
            Postresolved = true;
        }
    }
}
