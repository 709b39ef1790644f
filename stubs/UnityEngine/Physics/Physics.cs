// Stand-in for the Unity engine (UnityEngine.Physics and its query types), not the engine itself.
// There is no simulation: the queries test rays and spheres against the live colliders, and each
// step sends OnCollisionEnter when a collider of a Rigidbody's object starts to touch another one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                if (c.Cast(ray.origin, ray.direction, 0f, maxDistance, out RaycastHit hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
                if (c.Cast(origin, direction.normalized, radius, maxDistance, out RaycastHit hit)) hits.Add(hit);
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
                if (c.Overlaps(position, radius)) found.Add(c);
            return found.ToArray();
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); }

        // A physics step: each pair that newly touches sends the message to the body's object and
        // to the other collider's object (its body's, if it has one).
        internal static void Step()
        {
            var bodies = Object.FindObjectsOfType<Rigidbody>();
            if (bodies.Length == 0 && touching.Count == 0) return;
            var all = new List<Collider>(Colliders(AllLayers));
            var now = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody body in bodies)
                foreach (Collider mine in body.GetComponentsInChildren<Collider>())
                {
                    if (!mine.enabled) continue;
                    foreach (Collider other in all)
                    {
                        if (!mine.Touches(other)) continue;
                        var otherBody = other.GetComponentInParent<Rigidbody>();
                        if (otherBody == body || !now.Add((mine, other)) || touching.Contains((mine, other))) continue;
                        // Each new contact reports a single point, taken as the other collider's
                        // closest point to this collider's bounds center. Unity can report several
                        // contacts, each with a normal and a separation.
                        var contacts = new[] { new ContactPoint { point = other.ClosestPoint(mine.bounds.center) } };
                        var otherObject = otherBody != null ? otherBody.gameObject : other.gameObject;
                        Send(body.gameObject, new Collision { gameObject = otherObject, contacts = contacts });
                        Send(otherObject, new Collision { gameObject = body.gameObject, contacts = contacts });
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(GameObject go, Collision collision)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Call("OnCollisionEnter", collision);
        }

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
        }
    }

    /// <summary>
    /// Only the point, normal, distance and collider are kept. Unity's RaycastHit also gives the
    /// rigidbody, transform, triangle index and texture coordinates.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };

        /// <summary>
        /// The layer names come from a fixed table of five, whereas Unity reads them from the
        /// project's layer settings. As in Unity, a name that is not known gives -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "Ignore Raycast": return 2;
                case "UI": return 5;
                case "Objects": return 8;
                case "BG": return 9;
                default: return -1;
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; set; }
        public ContactPoint[] contacts { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }
}
