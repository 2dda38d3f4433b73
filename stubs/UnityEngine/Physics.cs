// A plain stand-in for the Unity engine's physics: box colliders of a transform's position and
// scale, overlap for triggers, and a ray cast.
namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            Vector3 s = (transform.localScale + other.transform.localScale) * 0.5f;
            return System.Math.Abs(d.x) < s.x && System.Math.Abs(d.y) < s.y && System.Math.Abs(d.z) < s.z;
        }

        /// <summary>The distance along the ray at which it enters the box, or false when it misses.</summary>
        internal bool Intersect(Ray ray, out float distance)
        {
            Vector3 min = transform.position - transform.localScale * 0.5f, max = transform.position + transform.localScale * 0.5f;
            float near = 0, far = float.MaxValue;
            bool hit = Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                && Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far);
            distance = near;
            return hit;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0)
                return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The nearest active collider that the ray meets within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default;
            bool found = false;
            foreach (GameObject g in Engine.Active())
                foreach (Collider c in g.components.FindAll(k => k is Collider))
                    if (c.Intersect(ray, out float d) && d <= distance)
                    {
                        distance = d;
                        hitInfo.transform = c.transform;
                        found = true;
                    }
            return found;
        }
    }
}
