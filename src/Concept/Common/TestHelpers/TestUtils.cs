/*
 * Test helpers: one creates an NSubstitute mock of a bean type and adds it to Mocks, the other
 * waits for a given number of frame ends.
 */
using System.Collections;
using NSubstitute;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Common.TestHelpers
{
    public static class TestUtils
    {
        public static T Mock<T>() where T : class, IBean
        {
            var substitute = Substitute.For<T>();
            Mocks.Add(substitute);
            return substitute;
        }

        /// <summary>
        /// Yields one WaitForEndOfFrame per frame; a count of zero or less finishes at once.
        /// </summary>
        public static IEnumerator WaitForEndFrames(int frameCount)
        {
            for (int i = 0; i < frameCount; i++)
            {
                yield return new UnityEngine.WaitForEndOfFrame();
            }
        }
    }
}
