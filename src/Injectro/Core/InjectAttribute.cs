using System;

namespace Brarorix.Injectro.Core
{
    /// <summary>
    /// The field is set by the context: a bean of its type, an array or ICollection of every bean
    /// of the element type, or the context itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
    }
}
