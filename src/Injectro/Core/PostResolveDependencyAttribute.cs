using System;

namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// The bean types that must be post-resolved before this class is. Without the attribute the
    /// types of its [Inject] fields are used; an empty list means none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PostResolveDependencyAttribute : Attribute
    {
        public PostResolveDependencyAttribute(params Type[] types)
        {
            Types = types;
        }

        public Type[] Types { get; }
    }
}
