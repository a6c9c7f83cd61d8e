/*
 * An exception whose message names a bean type the context lacks.
 */
using System;

namespace Brarorix.Injectro.Core
{
    public class NoSuchBeanException : Exception
    {
        public NoSuchBeanException(Type type) : base("No bean of type " + type.FullName + " in the context")
        {
        }
    }
}
