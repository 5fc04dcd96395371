// Stand-in for the Unity engine's 2D physics: bodies keep velocity and gravity settings, and raycasts test
// the 2D colliders that exist (boxes and edge chains). Nothing moves by itself; contacts and triggers are
// delivered by the host or a test (GameObject.SendMessage("OnTriggerEnter2D", collider)), as the engine would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public RigidbodyInterpolation2D interpolation { get; set; }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // The velocity changes at once, even for a kinematic or non-simulated body. In Unity,
            // a Force is added at the next physics step and has no effect on a kinematic body.
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal virtual bool Raycast(Vector2 origin, Vector2 dir, float distance, out RaycastHit2D hit) { hit = default(RaycastHit2D); return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }

        internal override bool Raycast(Vector2 origin, Vector2 dir, float distance, out RaycastHit2D hit)
        {
            hit = default(RaycastHit2D);
            Bounds b = bounds;
            float tMin = 0f, tMax = distance;
            Vector2 normal = -dir;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tMin) { tMin = near; normal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d)); }
                tMax = Math.Min(tMax, far);
                if (tMin > tMax) return false;
            }
            hit = new RaycastHit2D(this, origin + dir * tMin, normal, tMin);
            return true;
        }
    }

    /// <summary>
    /// No Raycast override exists here, so raycasts never report a circle collider. In Unity they
    /// hit circles like any other collider.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { float r = radius * 2f * Math.Abs(transform.lossyScale.x); return new Bounds(transform.TransformPoint(offset), new Vector3(r, r, 0)); } }
    }

    /// <summary>A chain of segments through points given in the object's local space.</summary>
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        public int pointCount { get { return points.Length; } }
        public override Bounds bounds
        {
            get
            {
                if (points.Length == 0) return base.bounds;
                Bounds b = new Bounds(transform.TransformPoint(points[0] + offset), Vector3.zero);
                foreach (Vector2 p in points) b.Encapsulate(new Bounds(transform.TransformPoint(p + offset), Vector3.zero));
                return b;
            }
        }

        internal override bool Raycast(Vector2 origin, Vector2 dir, float distance, out RaycastHit2D hit)
        {
            hit = default(RaycastHit2D);
            bool found = false;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector2 a = transform.TransformPoint(points[i] + offset), b = transform.TransformPoint(points[i + 1] + offset);
                Vector2 e = b - a;
                float den = dir.x * e.y - dir.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                Vector2 ao = a - origin;
                float t = (ao.x * e.y - ao.y * e.x) / den;
                float u = (ao.x * dir.y - ao.y * dir.x) / den;
                if (t < 0f || t > distance || u < 0f || u > 1f || (found && t >= hit.distance)) continue;
                Vector2 n = new Vector2(-e.y, e.x).normalized;
                if (Vector2.Dot(n, dir) > 0) n = -n;
                hit = new RaycastHit2D(this, origin + dir * t, n, t);
                found = true;
            }
            return found;
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D m_Collider;
        internal RaycastHit2D(Collider2D c, Vector2 point, Vector2 normal, float distance) { m_Collider = c; this.point = point; this.normal = normal; this.distance = distance; }
        public Collider2D collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public struct ContactPoint2D
    {
        public ContactPoint2D(Vector2 point, Vector2 normal) { this.point = point; this.normal = normal; }
        public Vector2 point { get; }
        public Vector2 normal { get; }
    }

    /// <summary>What a contact message carries; the host or a test makes it for the contact it delivers.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider, params ContactPoint2D[] contacts) { this.collider = collider; this.contacts = contacts; }
        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public ContactPoint2D[] contacts { get; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_Ignored.Add((layer1, layer2)); s_Ignored.Add((layer2, layer1)); }
            else { s_Ignored.Remove((layer1, layer2)); s_Ignored.Remove((layer2, layer1)); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_Ignored.Contains((layer1, layer2)); }

        /// <summary>
        /// The default mask of -1 includes the Ignore Raycast layer, and Raycast and
        /// RaycastNonAlloc pass the same default on. Unity's default,
        /// Physics2D.DefaultRaycastLayers, leaves that layer out.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Engine.FindColliders())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(origin, dir, distance, out RaycastHit2D hit)) hits.Add(hit);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            int n = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, n);
            return n;
        }
    }
}
