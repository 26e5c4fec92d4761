// Stand-in for Unity's physics and navigation (UnityEngine, UnityEngine.AI): ray casts against sphere, box and capsule
// colliders, trigger enter/exit between overlapping colliders, rigidbodies, and a NavMeshAgent that walks straight.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float Scale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal virtual bool Raycast(Ray ray, out float t, out Vector3 normal) { t = 0; normal = Vector3.zero; return false; }
        internal virtual float Radius { get { return 0; } }
        /// <summary>As in Unity, a ray that starts inside a collider does not hit it.</summary>
        internal virtual bool Contains(Vector3 p) { return false; }

        internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t, out Vector3 normal)
        {
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r;
            float disc = b * b - cc;
            t = 0; normal = Vector3.zero;
            if (disc < 0) return false;
            float sq = (float)Math.Sqrt(disc);
            t = -b - sq;
            if (t < 0) t = -b + sq;
            if (t < 0) return false;
            normal = (ray.origin + ray.direction * t - c).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius { get { return radius * Scale; } }
        internal override bool Raycast(Ray ray, out float t, out Vector3 normal) { return RaySphere(ray, WorldCenter, Radius, out t, out normal); }
        internal override bool Contains(Vector3 p) { return (p - WorldCenter).sqrMagnitude < Radius * Radius; }
    }

    /// <summary>Along the local y axis, as Unity's default direction.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override float Radius { get { return Math.Max(radius, height / 2) * Scale; } }

        internal override bool Raycast(Ray ray, out float t, out Vector3 normal)
        {
            float r = radius * Scale, half = Math.Max(0, height * Scale / 2 - r);
            Vector3 axis = transform.rotation * Vector3.up, c = WorldCenter;
            t = float.MaxValue; normal = Vector3.zero;
            bool hit = false;
            // The capsule is tested as 17 spheres spaced along its axis, and the nearest hit is
            // kept. Unity tests the exact capsule, so hits and normals near the gaps between these
            // spheres are only approximate.
            for (int i = 0; i <= 16; i++)
            {
                Vector3 p = c + axis * (-half + 2 * half * i / 16f);
                if (RaySphere(ray, p, r, out float ti, out Vector3 ni) && ti < t) { t = ti; normal = ni; hit = true; }
            }
            return hit;
        }

        internal override bool Contains(Vector3 p)
        {
            float r = radius * Scale, half = Math.Max(0, height * Scale / 2 - r);
            Vector3 axis = transform.rotation * Vector3.up, d = p - WorldCenter;
            float along = Math.Max(-half, Math.Min(half, Vector3.Dot(d, axis)));
            return (d - axis * along).sqrMagnitude < r * r;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override float Radius { get { return size.magnitude / 2 * Scale; } }

        internal override bool Raycast(Ray ray, out float t, out Vector3 normal)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 s = transform.lossyScale;
            Vector3 o = inv * (ray.origin - WorldCenter), d = inv * ray.direction;
            Vector3 h = Vector3.Scale(size, s) / 2;
            float tmin = float.MinValue, tmax = float.MaxValue;
            int axis = -1;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hh = { Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z) };
            t = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f) { if (Math.Abs(oo[i]) > hh[i]) return false; continue; }
                float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            t = tmin >= 0 ? tmin : tmax;
            if (t < 0) return false;
            Vector3 n = axis == 0 ? Vector3.right * -Math.Sign(dd[0]) : axis == 1 ? Vector3.up * -Math.Sign(dd[1]) : Vector3.forward * -Math.Sign(dd[2]);
            normal = transform.rotation * n;
            return true;
        }

        internal override bool Contains(Vector3 p)
        {
            Vector3 o = Quaternion.Inverse(transform.rotation) * (p - WorldCenter), h = Vector3.Scale(size, transform.lossyScale) / 2;
            return Math.Abs(o.x) < Math.Abs(h.x) && Math.Abs(o.y) < Math.Abs(h.y) && Math.Abs(o.z) < Math.Abs(h.z);
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Bodies start kinematic in this stub. In Unity, isKinematic defaults to false.
        /// </summary>
        public bool isKinematic = true;
        public Vector3 velocity;
        /// <summary>
        /// The force is added straight to velocity, with no mass and no time step. Unity's default
        /// force mode changes velocity by force divided by mass, times the physics step.
        /// </summary>
        public void AddForce(Vector3 force) { velocity = velocity + force; }
        internal override void EngineUpdate()
        {
            if (isKinematic) return;
            // Only velocity moves the body here, with no gravity, drag or collision response. A
            // non-kinematic Unity rigidbody falls under gravity by default.
            transform.position = transform.position + velocity * Time.deltaTime;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Live()
        {
            return Runtime.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);
        }

        /// <summary>The nearest non-trigger collider on the mask's layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Live())
            {
                // Triggers are always skipped in this stub. Unity's ray casts hit trigger
                // colliders by default.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || c.Contains(ray.origin)) continue;
                if (c.Raycast(ray, out float t, out Vector3 n) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * t, normal = n };
                }
            }
            return found;
        }

        /// <summary>
        /// The mask ~0 takes in every layer, Ignore Raycast included. Unity's overload without a
        /// mask leaves the Ignore Raycast layer out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, ~0); }

        /// <summary>Bounding spheres overlap: a trigger and another collider enter or leave each other. The project's layer
        /// collision matrix leaves out Zombie with Zombie.</summary>
        internal static void UpdateTriggers()
        {
            List<Collider> all = Live().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.transform.root == b.transform.root) continue;
                    if (a.gameObject.layer == b.gameObject.layer && a.gameObject.layer == LayerMask.NameToLayer("Zombie")) continue;
                    if ((a.WorldCenter - b.WorldCenter).magnitude <= a.Radius + b.Radius) now.Add((a, b));
                }
            foreach (var p in now) if (!touching.Contains(p)) { Notify(p.Item1, p.Item2, "OnTriggerEnter"); }
            foreach (var p in touching) if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Notify(p.Item1, p.Item2, "OnTriggerExit");
            touching = now;
        }

        static void Notify(Collider a, Collider b, string message)
        {
            foreach (Component c in a.gameObject.components.ToList()) if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Runtime.Send(c, message, b);
            foreach (Component c in b.gameObject.components.ToList()) if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Runtime.Send(c, message, a);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight to its destination on the ground plane, stopping at stoppingDistance.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool autoBraking = true;
        Vector3 destination, setVelocity;
        bool hasPath, velocitySet;

        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }

        /// <summary>Set each frame (root motion), it moves the agent that frame instead of its own steering.</summary>
        public Vector3 velocity { get { return velocitySet ? setVelocity : desiredVelocity; } set { setVelocity = value; velocitySet = true; } }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!enabled || !hasPath) return Vector3.zero;
                Vector3 d = Flat(destination - transform.position);
                return d.magnitude <= stoppingDistance ? Vector3.zero : d.normalized * speed;
            }
        }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

        internal override void EngineUpdate()
        {
            Vector3 v = velocity;
            velocitySet = false;
            if (!enabled || !hasPath || v == Vector3.zero) return;
            transform.rotation = Quaternion.LookRotation(Flat(v));
            transform.position = transform.position + v * Time.deltaTime;
        }
    }
}
