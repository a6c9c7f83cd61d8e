/*
 * Exception types for the effect system. WrongVFXParametersException names the effect or renderer
 * type that received a parameters object of the wrong class.
 */
using System;

namespace Brarorix.Concept.Common.VisualEffects
{
    public class VFXException : Exception
    {
        public VFXException() : base()
        {
        }

        public VFXException(string message) : base(message)
        {
        }

        public VFXException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class WrongVFXParametersException : VFXException
    {
        public WrongVFXParametersException(Type type) : base(string.Format("Wrong parameters for VFX: {0}", type))
        {
        }
    }
}
