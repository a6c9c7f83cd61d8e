using System;
using Brarorix.Concept.Round.Weapons;

namespace Brarorix.Concept.Round.Player
{
    /// <summary>
    /// How the player's hands hold a weapon: the prefab with the IK target points and how far the
    /// weapon may turn while aiming.
    /// </summary>
    [Serializable]
    public class WeaponIKSettings
    {
        public WeaponIKPoints IKPointsPrefab;
        public RotateLimiter RotationLimiter = new RotateLimiter();

        public WeaponIKSettings()
        {
        }

        /// <summary>
        /// The prefab is shared; the rotation limit is a new object. A null original gives the
        /// default settings.
        /// </summary>
        public WeaponIKSettings(WeaponIKSettings original)
        {
            if (original == null)
            {
                return;
            }

            IKPointsPrefab = original.IKPointsPrefab;
            if (original.RotationLimiter != null)
            {
                RotationLimiter.YLimit = original.RotationLimiter.YLimit;
            }
        }
    }
}
