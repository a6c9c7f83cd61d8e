using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// Beans that tests put in place of real ones. A mock beats a real bean of its type in every
    /// context, for injection and for GetBean, until ClearMocks.
    /// </summary>
    public static class Mocks
    {
        private static readonly List<KeyValuePair<Type, object>> mocks = new List<KeyValuePair<Type, object>>();

        public static void Add<T>(T mock)
        {
            Add(typeof(T), mock);
        }

        public static void Add<T>(IBean mock)
        {
            Add(typeof(T), mock);
        }

        public static void ClearMocks()
        {
            mocks.Clear();
        }

        private static void Add(Type type, object mock)
        {
            mocks.Add(new KeyValuePair<Type, object>(type, mock));
        }

        /// <summary>
        /// The mocks that stand for the type, in the order they were added.
        /// </summary>
        internal static List<object> For(Type type)
        {
            return mocks.Where(m => m.Key == type || type.IsInstanceOfType(m.Value)).Select(m => m.Value).ToList();
        }

        /// <summary>
        /// In a test run (NSubstitute is there), an interface that nothing provides gets a substitute,
        /// kept as its mock; elsewhere null.
        /// </summary>
        internal static object Substitute(Type type)
        {
            var substitute = Type.GetType("NSubstitute.Substitute, NSubstitute");
            if (substitute == null || !type.IsInterface)
            {
                return null;
            }

            var mock = substitute.GetMethod("For", new[] {typeof(Type[]), typeof(object[])})
                .Invoke(null, new object[] {new[] {type}, new object[0]});
            Add(type, mock);
            return mock;
        }
    }
}
