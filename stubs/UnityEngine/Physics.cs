// Stand-in for the Unity engine: ray and sphere casts, and the fixed step that moves rigidbodies, keeps them out of static colliders and reports triggers and collisions.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Vector2 lightmapCoord;
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }

        // As in Unity: the transform of the hit body if the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody r = m_Collider.attachedRigidbody;
                return r != null ? r.transform : m_Collider.transform;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Hits(origin, 0f, direction, distance, layerMask), out hitInfo);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Hits(origin, radius, direction, distance, layerMask), out hitInfo);
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // Every enabled collider on an active object, triggers included, hit by the cast; nearest first.
        static List<RaycastHit> Hits(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-12f) return hits;
            Vector3 d = direction / len;
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                Vector3 n;
                if (!c.Cast(origin, d, radius, out t, out n) || t > maxDistance) continue;
                RaycastHit h = new RaycastHit();
                h.point = origin + d * t - n * radius;
                h.normal = n;
                h.distance = t;
                h.m_Collider = c;
                hits.Add(h);
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        static List<Collider> Active()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.enabled) list.Add(c);
            return list;
        }

        // Two colliders, in either order, that touched at the last step.
        struct Pair : IEquatable<Pair>
        {
            public Collider a, b;
            public bool Equals(Pair o) { return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a)); }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        struct Touching
        {
            public bool trigger;
            public Vector3 point, normal;
        }

        static Dictionary<Pair, Touching> s_Touching = new Dictionary<Pair, Touching>();

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                if (body != null) body.Integrate(dt);

            List<Collider> cs = Active();
            Rigidbody[] rbs = new Rigidbody[cs.Count];
            for (int i = 0; i < cs.Count; i++) rbs[i] = cs[i].attachedRigidbody;
            Dictionary<Pair, Touching> now = new Dictionary<Pair, Touching>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb)) continue;
                    Touching k = new Touching();
                    k.trigger = a.isTrigger || b.isTrigger;
                    // Triggers need a body (kinematic ones count) or a character controller on one side;
                    // collisions need a body that moves by physics.
                    if (k.trigger ? ra == null && rb == null && !(a is CharacterController) && !(b is CharacterController)
                                  : (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (!Touch(a, b, out k.point, out k.normal)) continue;
                    now[new Pair { a = a, b = b }] = k;
                    if (k.trigger) continue;
                    // Only a body against a collider with no body is pushed out; two bodies that
                    // overlap are left overlapping here, unlike Unity, which separates them.
                    if (rb == null) PushOut(ra, a, b);
                    else if (ra == null) PushOut(rb, b, a);
                }

            Dictionary<Pair, Touching> before = s_Touching;
            s_Touching = now;
            // As in Unity, a collider deactivated, disabled or destroyed inside a trigger sends no exit.
            HashSet<Collider> live = new HashSet<Collider>(cs);
            foreach (KeyValuePair<Pair, Touching> p in before)
            {
                Touching k;
                if (p.Value.trigger && !(now.TryGetValue(p.Key, out k) && k.trigger) && live.Contains(p.Key.a) && live.Contains(p.Key.b))
                {
                    Send(p.Key.a, "OnTriggerExit", p.Key.b);
                    Send(p.Key.b, "OnTriggerExit", p.Key.a);
                }
            }
            // Contacts that stay or part send no OnCollisionStay or OnCollisionExit in this stub,
            // unlike Unity, which sends both.
            foreach (KeyValuePair<Pair, Touching> p in now)
            {
                Collider a = p.Key.a, b = p.Key.b;
                Touching k = p.Value, old;
                bool was = before.TryGetValue(p.Key, out old) && old.trigger == k.trigger;
                if (k.trigger)
                {
                    if (!was)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    Send(a, "OnTriggerStay", b);
                    Send(b, "OnTriggerStay", a);
                }
                else if (!was)
                {
                    Send(a, "OnCollisionEnter", Hit(a, b, k.point, k.normal));
                    Send(b, "OnCollisionEnter", Hit(b, a, k.point, -k.normal));
                }
            }
        }

        // Closest points of the two cores found by alternating projection (both shapes are convex);
        // normal points from b towards a.
        static bool Touch(Collider a, Collider b, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 amin = ba.min, amax = ba.max, bmin = bb.min, bmax = bb.max;
            if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) return false;
            float ra = a.CoreRadius, rb = b.CoreRadius;
            Vector3 x = a.Core(bb.center), y = b.Core(x);
            for (int i = 0; i < 8; i++)
            {
                x = a.Core(y);
                y = b.Core(x);
            }
            Vector3 d = x - y;
            float dist = d.magnitude;
            if (dist > ra + rb + 1e-4f) return false;
            if (dist > 1e-5f) normal = d / dist;
            else
            {
                Vector3 c = ba.center - bb.center;
                normal = c.sqrMagnitude > 1e-12f ? c.normalized : Vector3.up;
            }
            point = ((x - normal * ra) + (y + normal * rb)) * 0.5f;
            return true;
        }

        // A body that moves by physics, met by a collider with no body, is moved out along the axis
        // of least overlap of their bounds and loses the part of its velocity into that collider.
        static void PushOut(Rigidbody body, Collider mine, Collider wall)
        {
            Bounds m = mine.bounds, w = wall.bounds;
            Vector3 push = Vector3.zero;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float up = w.max[i] - m.min[i], down = m.max[i] - w.min[i];
                if (up < best) { best = up; push = Vector3.zero; push[i] = up; }
                if (down < best) { best = down; push = Vector3.zero; push[i] = -down; }
            }
            if (best <= 0f) return;
            body.transform.position += push;
            Vector3 n = push / best;
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0f) body.velocity -= n * into;
        }

        static Collision Hit(Collider self, Collider other, Vector3 point, Vector3 normal)
        {
            Collision c = new Collision();
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            c.m_Collider = other;
            c.m_Rigidbody = ro;
            c.m_RelativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero);
            ContactPoint p = new ContactPoint();
            p.point = point;
            p.normal = normal;
            c.m_Contacts = new ContactPoint[] { p };
            return c;
        }

        // To the collider's object and, if elsewhere, to the object of its body; destroyed sides get nothing.
        static void Send(Collider self, string message, object arg)
        {
            if (self == null) return;
            GameObject g = self.gameObject;
            Deliver(g, message, arg);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != g) Deliver(r.gameObject, message, arg);
        }

        static void Deliver(GameObject g, string message, object arg)
        {
            if (g == null) return;
            try { g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }
            catch (Exception e) { Debug.LogError(e); }
        }
    }
}
