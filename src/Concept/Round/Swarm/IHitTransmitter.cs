using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// Takes a hit on one of its hittables and applies the damage and its effects.
    /// </summary>
    public interface IHitTransmitter
    {
        void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint);
    }
}
