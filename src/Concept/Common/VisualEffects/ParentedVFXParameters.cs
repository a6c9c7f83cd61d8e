/*
 * Parameters that tie an effect to a parent Transform. The parent's instance ID serves as
 * identificator, so each parent gets its own effect instance unless the effect is singleton.
 */
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    /// <summary>
    /// Be sure !NOT! to apply this parameters to normal 'SimpleDirectedEffect'
    /// </summary>
    public class ParentedVFXParameters : VFXParameters
    {
        public Transform Parent = default;

        public ParentedVFXParameters() : base()
        { }

        /// <summary>
        /// The parent must be non-null, because its instance ID is read here.
        /// </summary>
        public ParentedVFXParameters(string type, Transform parent) : base(type, parent.GetInstanceID())
        {
            Parent = parent;
        }

        public void Set(string type, Transform parent)
        {
            // A null parent logs a warning and leaves the type, identificator and Parent
            // unchanged.
            if (parent == null)
            {
                Debug.LogWarning($"You are trying to set parented effect without any parent.");
                return;
            }

            base.Set(type, parent.GetInstanceID());
            Parent = parent;
        }
    }
}
