using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Shoot
{
    /// <summary>
    /// Fires the weapon in hand: which layers shots hit and the multiplier on their damage.
    /// </summary>
    public interface IShootManager : IBean
    {
        LayerMask GetShootLayerMaslk();
        float GetDamageMultiplier();
        void SetDamageMultiplier(float multiplier);
        /// <summary>
        /// Called when the weapon in hand changes, to take up the new weapon's settings.
        /// </summary>
        void WeaponChanged();
    }
}
