// Plain stand-in for UnityEngine's physics, written for this project: boxes that move and touch, no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public RigidbodyConstraints constraints;
        Vector3 v, added;
        public Vector3 velocity { get => v; set => v = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // As in the engine, forces wait for the next physics step, so a velocity set in FixedUpdate keeps them.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            added += mode == ForceMode.VelocityChange ? force : mode == ForceMode.Impulse ? force / mass
                : force / mass * Time.fixedDeltaTime;
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(rotation * force, mode);

        /// <summary>
        /// No gravity or drag is applied, unlike a Unity Rigidbody, which falls under gravity by
        /// default.
        /// </summary>
        internal void Move()
        {
            (v, added) = (v + added, Vector3.zero);
            // Any frozen position bit stops all movement, and rotation bits are not read; Unity
            // freezes each axis on its own.
            if ((constraints & RigidbodyConstraints.FreezePosition) == 0)
            {
                position += v * Time.deltaTime;
            }
        }
    }

    // A box of size (default 1,1,1) around center, turned and scaled by the transform.
    public class Collider : Component
    {
        public Vector3 size = Vector3.one, center;
        public bool isTrigger, enabled = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
        public Bounds bounds => box.Aabb();
        internal Box box => new Box(transform, center, size);
    }

    /// <summary>
    /// Collides as a plain box here; Unity's CharacterController is a capsule.
    /// </summary>
    public class CharacterController : Collider { }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    // A box in world space: centre c, unit axes a, half sizes h.
    internal struct Box
    {
        public Vector3 c, h;
        public Vector3[] a;
        public Box(Transform t, Vector3 center, Vector3 size)
        {
            c = t.TransformPoint(center);
            a = new[] { t.rotation * Vector3.right, t.rotation * Vector3.up, t.rotation * Vector3.forward };
            h = Vector3.Scale(size, t.lossyScale) / 2;
            h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
        }
        float Radius(Vector3 l) => h.x * Math.Abs(Vector3.Dot(a[0], l)) + h.y * Math.Abs(Vector3.Dot(a[1], l)) + h.z * Math.Abs(Vector3.Dot(a[2], l));
        public Bounds Aabb() => new Bounds { center = c, extents = new Vector3(Radius(Vector3.right), Radius(Vector3.up), Radius(Vector3.forward)) };

        // Separating axis test; touching counts.
        public bool Overlaps(Box o)
        {
            Box me = this;
            return a.Concat(o.a).Concat(a.SelectMany(x => o.a.Select(y => Vector3.Cross(x, y))))
                .All(l => Math.Abs(Vector3.Dot(o.c - me.c, l)) <= me.Radius(l) + o.Radius(l) + 1e-5f);
        }
        public float SqrDistance(Vector3 p)
        {
            Box me = this;
            return Enumerable.Range(0, 3).Sum(i => MathF.Pow(Math.Max(Math.Abs(Vector3.Dot(p - me.c, me.a[i])) - me.h[i], 0), 2));
        }
        // Slab method: where the segment s-e first enters the box (0..1), or -1.
        public float Enter(Vector3 s, Vector3 e)
        {
            float lo = 0, hi = 1;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(s - c, a[i]), d = Vector3.Dot(e - s, a[i]), t1 = (-h[i] - o) / d, t2 = (h[i] - o) / d;
                lo = Math.Max(lo, d == 0 ? (Math.Abs(o) > h[i] ? 2 : 0) : Math.Min(t1, t2));
                hi = Math.Min(hi, d == 0 ? 1 : Math.Max(t1, t2));
            }
            return lo <= hi ? lo : -1;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        internal static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static IEnumerable<Collider> Colliders(int mask) => EngineHost.Scene.Where(g => g.activeInHierarchy && (mask & 1 << g.layer) != 0)
            .SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.enabled);

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = ~0)
        {
            Collider[] found = Colliders(layerMask).Where(c => c.box.SqrDistance(position) <= radius * radius).Take(results.Length).ToArray();
            found.CopyTo(results, 0);
            return found.Length;
        }

        // The nearest box the segment enters, leaving out boxes that hold the start point.
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            var hit = Colliders(layerMask).Where(c => c.box.SqrDistance(start) > 0).Select(c => (c, t: c.box.Enter(start, end)))
                .Where(x => x.t >= 0).OrderBy(x => x.t).FirstOrDefault();
            hitInfo = new RaycastHit { collider = hit.c };
            return hit.c != null;
        }

        // Moves the bodies, then tells both objects of each pair of boxes that meet, and of each solid pair that stays.
        internal static void Step()
        {
            foreach (Rigidbody r in EngineHost.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Rigidbody>()).ToArray())
            {
                r.Move();
            }
            Collider[] cols = Colliders(~0).ToArray();
            Box[] boxes = cols.Select(c => c.box).ToArray();
            Rigidbody[] bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            Bounds[] near = boxes.Select(b => new Bounds { center = b.c, extents = b.Aabb().extents + Vector3.one * 1e-4f }).ToArray();
            var old = contacts;
            contacts = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = i + 1; j < cols.Length; j++)
                {
                    if ((bodies[i] || bodies[j]) && bodies[i] != bodies[j] && near[i].Intersects(near[j]) && boxes[i].Overlaps(boxes[j]))
                    {
                        contacts[(cols[i], cols[j])] = cols[i].isTrigger || cols[j].isTrigger;
                    }
                }
            }
            foreach (var (pair, trigger) in contacts.ToArray())
            {
                bool known = old.TryGetValue(pair, out bool was) && was == trigger;
                // A trigger pair that stays gets no OnTriggerStay, and no pair gets an Exit
                // message when it parts; Unity sends OnTriggerStay each step while the pair
                // overlaps and OnTriggerExit or OnCollisionExit when it separates.
                if (!(trigger && known))
                {
                    Tell(pair, trigger, trigger ? "OnTriggerEnter" : known ? "OnCollisionStay" : "OnCollisionEnter");
                }
            }
        }

        // The message goes to the components of each collider's own object, about the other collider.
        static void Tell((Collider a, Collider b) p, bool trigger, string msg)
        {
            foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
            {
                // Unity also sends these messages to the object holding the attached Rigidbody
                // when that differs from the collider's own object.
                foreach (Component c in self.gameObject.comps.ToArray().Where(c => c.awoken && !c.dead && !other.dead && c.gameObject.activeInHierarchy))
                {
                    EngineHost.Send(c, msg, trigger ? other : new Collision { collider = other });
                }
            }
        }
    }
}
