using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.Shoot
{
    /// <summary>
    /// Fires the weapon in hand: which layers shots hit and the multiplier on their damage. A hit
    /// on a hittable goes through it to the manager that owns the hittable.
    /// </summary>
    public interface IShootManager : IHitTransmitter, IBean
    {
        LayerMask GetShootLayerMask();
        float GetDamageMultiplier();
        void SetDamageMultiplier(float multiplier);
        /// <summary>
        /// Called when the weapon in hand changes, to take up the new weapon's settings.
        /// </summary>
        void WeaponChanged();
    }
}
