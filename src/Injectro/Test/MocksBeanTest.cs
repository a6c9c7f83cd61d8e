/*
 * A test component whose PostResolved callback calls DoWork on one injected IMockedBean and on
 * every element of an injected IMockedBean array.
 */
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Injectro.Test
{
    [PostResolveDependency(new[] {typeof(IMockedBean)})]
    public class MocksBeanTest : MonoBehaviour, IPostResolved
    {
        [Inject]
        private IMockedBean mockedBean;

        [Inject]
        private IMockedBean[] mockedBeans;

        public void PostResolved()
        {
            mockedBean.DoWork();
            foreach (var bean in mockedBeans)
            {
                bean.DoWork();
            }
        }
    }
}
