/*
 * A plain exception that carries only the message given to it.
 */
using System;

namespace Brarorix.Injectro.Test.Utils
{
    public class InjectroTestException : Exception
    {
        public InjectroTestException(string message) : base(message)
        {
        }
    }
}
