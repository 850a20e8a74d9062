// Engine stand-in: colliders and the physics queries the game makes (plain re-implementation of the Unity 5 API the game
// calls). Queries test the colliders' world bounds: box colliders as boxes, 2D colliders as rectangles and circles.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>
        /// Colliders without their own override have zero-size bounds at the transform's position,
        /// so queries treat them as points. Unity uses the collider's real shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); }
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Vector2 Center { get { return (Vector2)transform.TransformPoint(offset); } }

        internal virtual bool Overlaps(Vector2 min, Vector2 max)
        {
            Vector2 c = Center;
            return c.x >= min.x && c.x <= max.x && c.y >= min.y && c.y <= max.y;
        }

        internal virtual bool Overlaps(Vector2 point, float radius) { return Vector2.Distance(Center, point) <= radius; }

        public bool OverlapPoint(Vector2 point) { return Overlaps(point, point); }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f; } }

        internal override bool Overlaps(Vector2 min, Vector2 max)
        {
            Vector2 c = Center, h = Half;
            return c.x - h.x <= max.x && c.x + h.x >= min.x && c.y - h.y <= max.y && c.y + h.y >= min.y;
        }

        internal override bool Overlaps(Vector2 point, float radius)
        {
            Vector2 c = Center, h = Half;
            Vector2 nearest = new Vector2(Mathf.Clamp(point.x, c.x - h.x, c.x + h.x), Mathf.Clamp(point.y, c.y - h.y, c.y + h.y));
            return Vector2.Distance(nearest, point) <= radius;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// Only the x scale sizes the circle, where Unity uses the larger of the x and y scales. An
        /// area query uses the base test, so a circle counts only if its centre lies inside the
        /// area.
        /// </summary>
        internal override bool Overlaps(Vector2 point, float r) { return Vector2.Distance(Center, point) <= r + radius * transform.lossyScale.x; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        static bool Intersect(Ray ray, Bounds b, float radius, out float distance)
        {
            b.Expand(radius * 2f);
            return b.IntersectRay(ray, out distance);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            Ray ray = new Ray(origin, direction);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                float distance;
                if (Intersect(ray, c.bounds, radius, out distance) && distance <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) });
            }
            // Hits are sorted nearest first here. Unity gives RaycastAll and SphereCastAll results
            // in no guaranteed order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return SphereCastAll(origin, 0f, direction, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers); }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask);
        }
    }

    public static class Physics2D
    {
        static Collider2D[] Query(int layerMask, System.Func<Collider2D, bool> test)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && test(c)) found.Add(c);
            return found.ToArray();
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
            return Query(layerMask, c => c.Overlaps(min, max));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Query(layerMask, c => c.Overlaps(point, radius));
        }
    }
}
