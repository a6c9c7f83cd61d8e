using UnityEngine;

namespace Brarorix.Concept.Round.Swarm
{
    /// <summary>
    /// A collider that can be hit. Shots and blasts find it through its collider and hand it, with
    /// the damage, to the manager that owns it (an IHitTransmitter); the runtime type says which
    /// manager that is.
    /// </summary>
    public class Hittable : MonoBehaviour
    {
        public HittableType HittableType;
        /// <summary>
        /// Left empty in the inspector, it is the collider on the same object.
        /// </summary>
        public Collider HittableCollider;

        protected virtual void Awake()
        {
            if (HittableCollider == null)
            {
                HittableCollider = GetComponent<Collider>();
            }
        }
    }
}
