// Stand-in for the Unity engine (UnityEngine.Collider, SphereCollider), not the engine itself.
// A SphereCollider is tested as its sphere; any other collider as its bounds box.
// A Rigidbody only marks its object's colliders as ones that send collision messages.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// This base class has no shape of its own, so its bounds are a zero-size box at the
        /// transform's position. A plain Collider is therefore tested as a single point, whereas
        /// Unity's bounds enclose the collider's actual shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Cast(ray.origin, ray.direction, 0f, maxDistance, out hitInfo);

        // Sweeps a sphere of the given radius (0: a ray) from origin along the unit direction.
        // A ray that starts inside the shape misses it; a sphere that starts overlapping it hits
        // at distance 0 with a zero point, as Unity reports such hits.
        internal virtual bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Bounds b = bounds;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { b.min.x - radius, b.min.y - radius, b.min.z - radius };
            float[] hi = { b.max.x + radius, b.max.y + radius, b.max.z + radius };
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            var n = new float[3];
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tNear)
                {
                    tNear = t1;
                    n[0] = n[1] = n[2] = 0f;
                    n[i] = d[i] > 0 ? -1f : 1f;
                }
                tFar = Math.Min(tFar, t2);
            }
            if (tNear > tFar || tFar < 0) return false;
            if (tNear < 0) return StartsInside(direction, radius, out hit);
            if (tNear > maxDistance) return false;
            Vector3 at = origin + direction * tNear;
            hit = new RaycastHit { point = radius > 0 ? Closest(b, at) : at, normal = new Vector3(n[0], n[1], n[2]), distance = tNear, collider = this };
            return true;
        }

        internal virtual bool Overlaps(Vector3 center, float radius) =>
            (Closest(bounds, center) - center).sqrMagnitude <= radius * radius;

        // Whether this collider, as the sphere around it, touches the other one.
        internal virtual bool Touches(Collider other) => other.Overlaps(bounds.center, bounds.extents.magnitude);

        internal virtual Vector3 ClosestPoint(Vector3 position) => Closest(bounds, position);

        static Vector3 Closest(Bounds b, Vector3 p)
        {
            Vector3 lo = b.min, hi = b.max;
            return new Vector3(Math.Clamp(p.x, lo.x, hi.x), Math.Clamp(p.y, lo.y, hi.y), Math.Clamp(p.z, lo.z, hi.z));
        }

        protected bool StartsInside(Vector3 direction, float radius, out RaycastHit hit)
        {
            hit = new RaycastHit { normal = -direction, collider = this };
            return radius > 0;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        Vector3 worldCenter => transform.TransformPoint(center);

        float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds => new Bounds(worldCenter, Vector3.one * (2f * worldRadius));

        internal override bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 c = worldCenter;
            float r = worldRadius, reach = r + radius;
            Vector3 oc = origin - c;
            float cc = oc.sqrMagnitude - reach * reach;
            if (cc < 0) return StartsInside(direction, radius, out hit);
            float b = Vector3.Dot(oc, direction), disc = b * b - cc;
            if (disc < 0) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0 || t > maxDistance) return false;
            Vector3 n = (origin + direction * t - c) / reach;
            hit = new RaycastHit { point = c + n * r, normal = n, distance = t, collider = this };
            return true;
        }

        internal override bool Touches(Collider other) => other.Overlaps(worldCenter, worldRadius);

        internal override Vector3 ClosestPoint(Vector3 position) =>
            worldCenter + (position - worldCenter).normalized * Math.Min(worldRadius, (position - worldCenter).magnitude);

        internal override bool Overlaps(Vector3 point, float radius)
        {
            float reach = worldRadius + radius;
            return (point - worldCenter).sqrMagnitude <= reach * reach;
        }
    }

    /// <summary>
    /// This Rigidbody has no members, so it has no velocity, mass, gravity or movement. Unity's
    /// Rigidbody has all of these and is moved by the physics simulation.
    /// </summary>
    public class Rigidbody : Component { }
}
