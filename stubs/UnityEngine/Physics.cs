// Stand-in for Unity's physics: axis-aligned colliders, CharacterController, Rigidbody, raycasts,
// sphere overlaps, layer masks and trigger-enter messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal bool Live { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

        // World axis-aligned box.
        internal abstract void GetBox(out Vector3 min, out Vector3 max);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box returned encloses the rotated, scaled box along world axes, so a rotated
        /// collider reaches further for raycasts, overlaps and landing than in Unity, which tests
        /// the exact oriented box.
        /// </summary>
        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 ax = transform.TransformDirection(new Vector3(size.x * s.x / 2, 0, 0));
            Vector3 ay = transform.TransformDirection(new Vector3(0, size.y * s.y / 2, 0));
            Vector3 az = transform.TransformDirection(new Vector3(0, 0, size.z * s.z / 2));
            Vector3 half = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            Vector3 c = transform.TransformPoint(center);
            min = c - half;
            max = c + half;
        }
    }

    // An upright capsule, treated as a box of radius*2 x height x radius*2.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float height = 2f;
        public float radius = 0.5f;
        public float stepOffset = 0.3f;
        public float skinWidth = 0.08f;
        public bool isGrounded { get; private set; }

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position + center;
            Vector3 half = new Vector3(radius, Math.Max(height, radius * 2) / 2, radius);
            min = c - half;
            max = c + half;
        }

        // Moves by motion; when moving down, the feet (the skin below the capsule) land on the highest
        // non-trigger box top that lies between the new feet and a step above the old feet.
        public void Move(Vector3 motion)
        {
            // Sideways motion is never blocked: walls and other colliders are passed through,
            // unlike Unity, where Move stops or slides the controller against non-trigger
            // colliders. Only landing on box tops is handled, and only when the motion is down or
            // level.
            Vector3 min, max;
            GetBox(out min, out max);
            float feet0 = min.y - skinWidth;
            transform.position = transform.position + motion;
            isGrounded = false;
            if (motion.y > 0)
                return;
            float feet1 = feet0 + motion.y;
            float top = float.NegativeInfinity;
            foreach (Collider c in Physics.LiveColliders())
            {
                if (c.isTrigger || !(c is BoxCollider) || c.gameObject == gameObject)
                    continue;
                Vector3 bmin, bmax;
                c.GetBox(out bmin, out bmax);
                if (bmax.y < feet1 || bmax.y > feet0 + stepOffset || bmax.y <= top)
                    continue;
                if (bmin.x < max.x + motion.x && bmax.x > min.x + motion.x && bmin.z < max.z + motion.z && bmax.z > min.z + motion.z)
                    top = bmax.y;
            }
            if (top > float.NegativeInfinity)
            {
                Vector3 p = transform.position;
                p.y += top - feet1;
                transform.position = p;
                isGrounded = true;
            }
        }
    }

    // Moves by its velocity each frame (no gravity).
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Ground", "Item", "Monster", "Wall" };

        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects)
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled)
                            list.Add(c);
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Vector3 min, max;
                c.GetBox(out min, out max);
                float t = Enter(origin, d, min, max);
                if (t > 0 && t <= best)
                {
                    best = t;
                    hitInfo.distance = t;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }

        // Distance at which the ray enters the box; -1 if it misses or starts inside.
        static float Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi)
                        return -1;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near > 0 ? near : -1;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> result = new List<Collider>();
            // Distance is measured to the axis-aligned box rather than the collider's true shape,
            // and there is no layer mask, so every live collider counts, while Unity's
            // OverlapSphere can filter by layers.
            foreach (Collider c in LiveColliders())
                if (SphereTouches(c, position, radius))
                    result.Add(c);
            return result.ToArray();
        }

        static bool SphereTouches(Collider c, Vector3 p, float r)
        {
            Vector3 min, max;
            c.GetBox(out min, out max);
            Vector3 q = Vector3.Min(Vector3.Max(p, min), max);
            return (q - p).sqrMagnitude <= r * r;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            a.GetBox(out amin, out amax);
            b.GetBox(out bmin, out bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        static bool Moves(GameObject go)
        {
            return go.GetComponent<CharacterController>() != null || go.GetComponent<Rigidbody>() != null;
        }

        // Once a frame before Update: moves rigidbodies, then sends OnTriggerEnter to both objects of
        // each pair (one a trigger, one object moving) that began to overlap.
        internal static void Simulate()
        {
            foreach (GameObject go in Engine.LiveObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null)
                    go.transform.position = go.transform.position + rb.velocity * Time.deltaTime;
            }
            List<Collider> all = LiveColliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> began = new List<(Collider, Collider)>();
            // Only trigger enter is raised: no OnTriggerStay, OnTriggerExit or OnCollisionEnter
            // messages are sent, though Unity sends them.
            foreach (Collider a in all)
            {
                if (!Moves(a.gameObject))
                    continue;
                foreach (Collider b in all)
                {
                    if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger) || !Overlap(a, b))
                        continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (now.Add(pair) && !touching.Contains(pair))
                        began.Add(pair);
                }
            }
            touching = now;
            foreach (var (a, b) in began)
            {
                if (a.Live && b.Live)
                    a.gameObject.Send("OnTriggerEnter", b);
                if (a.Live && b.Live)
                    b.gameObject.Send("OnTriggerEnter", a);
            }
        }
    }
}
