/*
 * Base for effect parameters, carrying an effect type and an identificator that BaseVFX combines
 * into the key of the renderer instance to use. Both can be changed later, so one object can be
 * reused across calls.
 */
namespace Brarorix.Concept.Common.VisualEffects
{
    public abstract class VFXParameters
    {
        protected string EffectType;

        protected int InstanceIdentificator;

        /// <summary>
        /// Defaults are an empty type and identificator 0.
        /// </summary>
        public VFXParameters()
        {
            EffectType = string.Empty;
            InstanceIdentificator = 0;
        }

        public VFXParameters(string type)
        {
            EffectType = type;
            InstanceIdentificator = 0;
        }

        public VFXParameters(string type, int identificator)
        {
            EffectType = type;
            InstanceIdentificator = identificator;
        }

        public string Type => EffectType;
        public int Identificator => InstanceIdentificator;

        public void Set(string type)
        {
            EffectType = type;
        }

        public void Set(string type, int identificator)
        {
            EffectType = type;
            InstanceIdentificator = identificator;
        }
    }
}
