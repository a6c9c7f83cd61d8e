using System;

namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// A component of this class anywhere in a context's scene, active or not, is one of the
    /// context's beans.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonAttribute : Attribute
    {
    }
}
