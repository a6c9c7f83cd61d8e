// Stand-in for the Unity engine: colliders and the physics queries against the enabled colliders of the loaded
// scenes, written from what the game's code calls. Nothing moves by physics.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// Unity declares center on SphereCollider, BoxCollider and CapsuleCollider rather than on
        /// Collider; here the base class holds it for both shapes.
        /// </summary>
        public Vector3 center { get; set; }

        /// <summary>Where a ray (in world space) first meets the collider, as a distance along it; null if it misses.</summary>
        internal abstract float? Intersect(Ray ray);

        internal abstract bool Overlaps(Vector3 point, float radius);

        /// <summary>The point of the collider nearest to the position; the position itself when it is inside.</summary>
        public abstract Vector3 ClosestPoint(Vector3 position);
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        private float WorldRadius
        {
            get
            {
                var scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }

        internal override float? Intersect(Ray ray)
        {
            var toCenter = transform.TransformPoint(center) - ray.origin;
            float along = Vector3.Dot(toCenter, ray.direction);
            float r = WorldRadius;
            float squaredMiss = Vector3.Dot(toCenter, toCenter) - along * along;
            if (squaredMiss > r * r)
            {
                return null;
            }

            float half = (float)System.Math.Sqrt(r * r - squaredMiss);
            // A ray that starts inside the sphere has along - half below zero, so it reports the
            // exit point as a hit; Unity's Physics.Raycast does not detect colliders the ray
            // starts inside.
            float distance = along - half >= 0f ? along - half : along + half;
            return distance >= 0f ? distance : (float?)null;
        }

        internal override bool Overlaps(Vector3 point, float radius) =>
            Vector3.Distance(point, transform.TransformPoint(center)) <= radius + WorldRadius;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            var worldCenter = transform.TransformPoint(center);
            var offset = position - worldCenter;
            return offset.magnitude <= WorldRadius ? position : worldCenter + offset.normalized * WorldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override float? Intersect(Ray ray)
        {
            // The ray in the box's local space, where the box is axis-aligned.
            var origin = transform.InverseTransformPoint(ray.origin) - center;
            var end = transform.InverseTransformPoint(ray.origin + ray.direction) - center;
            var direction = end - origin;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z }, h = { size.x / 2, size.y / 2, size.z / 2 };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (Mathf.Abs(o[axis]) > h[axis])
                    {
                        return null;
                    }

                    continue;
                }

                float t1 = (-h[axis] - o[axis]) / d[axis], t2 = (h[axis] - o[axis]) / d[axis];
                enter = Mathf.Max(enter, System.Math.Min(t1, t2));
                exit = System.Math.Min(exit, Mathf.Max(t1, t2));
            }

            // When the origin is inside the box, enter is negative and exit positive, so the hit
            // comes back at distance 0; Unity's Physics.Raycast misses a collider the ray starts
            // inside.
            if (enter > exit || exit < 0f)
            {
                return null;
            }

            // Local parameters are world distances, since the direction was one world unit long.
            return Mathf.Max(enter, 0f);
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            var local = transform.InverseTransformPoint(point) - center;
            var nearest = new Vector3(Mathf.Clamp(local.x, -size.x / 2, size.x / 2), Mathf.Clamp(local.y, -size.y / 2, size.y / 2),
                Mathf.Clamp(local.z, -size.z / 2, size.z / 2));
            return Vector3.Distance(transform.TransformPoint(nearest + center), point) <= radius;
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position) - center;
            var nearest = new Vector3(Mathf.Clamp(local.x, -size.x / 2, size.x / 2), Mathf.Clamp(local.y, -size.y / 2, size.y / 2),
                Mathf.Clamp(local.z, -size.z / 2, size.z / 2));
            return transform.TransformPoint(nearest + center);
        }
    }

    public class Rigidbody : Component
    {
    }

    /// <summary>A set of layers, one bit per layer; it converts to and from its int value.</summary>
    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Every layer bit is set; Unity's DefaultRaycastLayers leaves out the Ignore Raycast layer
        /// (layer 2), so Raycast here also hits colliders on that layer.
        /// </summary>
        public const int DefaultRaycastLayers = ~0;

        private static IEnumerable<Collider> Colliders(int layerMask) =>
            SceneManager.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
                .Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0);

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, out _);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(origin, direction);
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool hit = false;
            foreach (var collider in Colliders(layerMask))
            {
                var distance = collider.Intersect(ray);
                if (distance.HasValue && distance.Value <= nearest)
                {
                    nearest = distance.Value;
                    hitInfo = new RaycastHit { collider = collider, distance = nearest, point = origin + ray.direction * nearest };
                    hit = true;
                }
            }

            return hit;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();
    }
}
