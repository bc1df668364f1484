// Plain stand-in for UnityEngine's physics (Rigidbody, Collider, Physics), written for this project: boxes, no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool isKinematic, useGravity = true;
        public RigidbodyConstraints constraints;
        Vector3 v;
        public Vector3 velocity { get => v; set => v = value; }
        public Vector3 linearVelocity { get => v; set => v = value; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            v += mode == ForceMode.Force ? force / mass * dt : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass : force;
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(rotation * force, mode);

        internal void Move(float dt)
        {
            if (isKinematic || (constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition)
            {
                return;
            }
            Vector3 d = v * dt;
            d.x = (constraints & RigidbodyConstraints.FreezePositionX) != 0 ? 0 : d.x;
            d.y = (constraints & RigidbodyConstraints.FreezePositionY) != 0 ? 0 : d.y;
            d.z = (constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? 0 : d.z;
            transform.position += d;
        }
    }

    // A box: size (default 1,1,1) around center, turned and scaled by the transform.
    public class Collider : Component
    {
        public Vector3 size = Vector3.one, center;
        public bool isTrigger, enabled = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
        public Bounds bounds => box.Aabb();
        internal Box box => new Box(transform, center, size);
    }

    public class CharacterController : Collider { }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    // An oriented box in world space: centre c, unit axes a, half sizes h.
    internal struct Box
    {
        public Vector3 c, h;
        public Vector3[] a;
        public Box(Transform t, Vector3 center, Vector3 size)
        {
            c = t.TransformPoint(center);
            Quaternion r = t.rotation;
            a = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            Vector3 s = Vector3.Scale(size, t.lossyScale) / 2;
            h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
        public Bounds Aabb()
        {
            var e = new Vector3();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    e[j] += Math.Abs(a[i][j]) * h[i];
                }
            }
            return new Bounds { center = c, extents = e };
        }
        float Radius(Vector3 l) => h.x * Math.Abs(Vector3.Dot(a[0], l)) + h.y * Math.Abs(Vector3.Dot(a[1], l)) + h.z * Math.Abs(Vector3.Dot(a[2], l));

        // Separating axis test; touching counts as overlapping.
        public bool Overlaps(Box o)
        {
            var axes = new List<Vector3>(a.Concat(o.a));
            foreach (Vector3 x in a)
            {
                axes.AddRange(o.a.Select(y => Vector3.Cross(x, y)));
            }
            Box me = this;
            return axes.All(l => Math.Abs(Vector3.Dot(o.c - me.c, l)) <= me.Radius(l) + o.Radius(l) + 1e-5f);
        }
        public float SqrDistance(Vector3 p)
        {
            float d = 0;
            for (int i = 0; i < 3; i++)
            {
                float x = Vector3.Dot(p - c, a[i]), e = Math.Max(Math.Abs(x) - h[i], 0);
                d += e * e;
            }
            return d;
        }
        // Slab method: where the segment from s to e first enters the box (t in 0..1), or -1.
        public float Enter(Vector3 s, Vector3 e)
        {
            float lo = 0, hi = 1;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(s - c, a[i]), d = Vector3.Dot(e - s, a[i]);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(o) > h[i])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (-h[i] - o) / d, t2 = (h[i] - o) / d;
                lo = Math.Max(lo, Math.Min(t1, t2));
                hi = Math.Min(hi, Math.Max(t1, t2));
                if (lo > hi)
                {
                    return -1;
                }
            }
            return lo;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        internal static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static IEnumerable<Collider> Colliders(int mask) => EngineHost.objects
            .Where(g => !g.dead && !g.asset && g.activeInHierarchy && (mask & 1 << g.layer) != 0)
            .SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.enabled);

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = ~0)
        {
            int n = 0;
            foreach (Collider c in Colliders(layerMask).Where(c => c.box.SqrDistance(position) <= radius * radius).Take(results.Length))
            {
                results[n++] = c;
            }
            return n;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Linecast(start, end, out _, layerMask);
        // The nearest box the segment enters, leaving out boxes that hold the start point.
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = 2;
            foreach (Collider c in Colliders(layerMask))
            {
                Box b = c.box;
                float t = b.SqrDistance(start) > 0 ? b.Enter(start, end) : -1;
                if (t >= 0 && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, point = start + (end - start) * t, distance = (end - start).magnitude * t };
                }
            }
            return best <= 1;
        }

        // Moves the bodies, then sends trigger and collision messages for boxes that meet or part.
        internal static void Step()
        {
            foreach (Rigidbody r in EngineHost.objects.Where(g => !g.dead && !g.asset && g.activeInHierarchy).SelectMany(g => g.comps.OfType<Rigidbody>()).ToArray())
            {
                r.Move(Time.deltaTime);
            }
            Collider[] cols = Colliders(~0).ToArray();
            Box[] boxes = cols.Select(c => c.box).ToArray();
            Rigidbody[] bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            Bounds[] near = boxes.Select(b => new Bounds { center = b.c, extents = b.Aabb().extents + Vector3.one * 1e-4f }).ToArray();
            var found = new List<((Collider, Collider) pair, bool trigger)>();
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = i + 1; j < cols.Length; j++)
                {
                    if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && near[i].Intersects(near[j]) && boxes[i].Overlaps(boxes[j]))
                    {
                        found.Add(((cols[i], cols[j]), cols[i].isTrigger || cols[j].isTrigger));
                    }
                }
            }
            var old = contacts;
            contacts = found.ToDictionary(f => f.pair, f => f.trigger);
            foreach (var (pair, trigger) in found)
            {
                bool known = old.TryGetValue(pair, out bool was) && was == trigger;
                string msg = trigger ? (known ? "OnTriggerStay" : "OnTriggerEnter") : known ? "OnCollisionStay" : "OnCollisionEnter";
                Tell(pair.Item1, pair.Item2, msg, trigger);
            }
            foreach (var pair in old.Keys.Where(p => !contacts.ContainsKey(p) || contacts[p] != old[p]))
            {
                Tell(pair.Item1, pair.Item2, old[pair] ? "OnTriggerExit" : "OnCollisionExit", old[pair]);
            }
        }

        static void Tell(Collider a, Collider b, string msg, bool trigger)
        {
            Send(a, b, msg, trigger);
            Send(b, a, msg, trigger);
        }

        static void Send(Collider self, Collider other, string msg, bool trigger)
        {
            foreach (Component c in self.gameObject.comps.ToArray())
            {
                if (c.awoken && !c.dead && self.gameObject.activeInHierarchy && !other.dead)
                {
                    EngineHost.Send(c, msg, trigger ? other : new Collision { collider = other });
                }
            }
        }
    }
}
