using System;
using UnityEngine;

namespace Brarorix.Concept.Round.Player
{
    /// <summary>
    /// Keeps a rotation within YLimit degrees of turn (about the up axis) from an original
    /// rotation.
    /// </summary>
    [Serializable]
    public class RotateLimiter
    {
        public float YLimit = 90f;

        public void ClampRotation(Quaternion originalRotation, ref Quaternion rotation, out bool isClamped)
        {
            var relativeAngles = (Quaternion.Inverse(originalRotation) * rotation).eulerAngles;
            var yAngle = relativeAngles.y > 180f ? relativeAngles.y - 360f : relativeAngles.y;
            isClamped = Mathf.Abs(yAngle) > YLimit;
            if (!isClamped)
            {
                return;
            }

            relativeAngles.y = Mathf.Clamp(yAngle, -YLimit, YLimit);
            rotation = originalRotation * Quaternion.Euler(relativeAngles);
        }
    }
}
