// Stand-in for the Unity engine: colliders (box, sphere, capsule, mesh as a box, character controller) with plain geometry.
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
    }

    // Shapes: a box (center, size in local space) or a "round" shape, i.e. a segment with a radius
    // (a sphere is a segment of length 0, a capsule a longer one). Geometry is all in this base.
    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;
        PhysicMaterial m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public PhysicMaterial material
        {
            get { if (m_Material == null) m_Material = new PhysicMaterial(); return m_Material; }
            set { m_Material = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal virtual bool Box(out Vector3 center, out Vector3 size) { center = size = Vector3.zero; return false; }

        internal virtual void Segment(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0f; }

        internal static Vector3 SafeScale(Vector3 s)
        {
            return new Vector3(Safe(s.x), Safe(s.y), Safe(s.z));
        }

        static float Safe(float v) { return Math.Abs(v) < 1e-6f ? (v < 0 ? -1e-6f : 1e-6f) : v; }

        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        static Vector3 Axis(int i, float s) { return new Vector3(i == 0 ? s : 0f, i == 1 ? s : 0f, i == 2 ? s : 0f); }

        // Axis-aligned box around the collider in world space.
        public Bounds bounds
        {
            // Bounds are built from the shape whether or not the collider is enabled in this stub,
            // unlike Unity, which gives an empty box for a disabled collider or an inactive
            // object.
            get
            {
                Vector3 c, s;
                if (Box(out c, out s))
                {
                    Transform t = transform;
                    Quaternion q = t.rotation;
                    Vector3 ls = t.lossyScale, h = Abs(s) * 0.5f;
                    Vector3 ext = Abs(q * new Vector3(ls.x * h.x, 0, 0)) + Abs(q * new Vector3(0, ls.y * h.y, 0)) + Abs(q * new Vector3(0, 0, ls.z * h.z));
                    return new Bounds(t.position + q * Vector3.Scale(c, ls), ext * 2f);
                }
                Vector3 a, b;
                float r;
                Segment(out a, out b, out r);
                Vector3 rr = new Vector3(r, r, r);
                Vector3 min = Vector3.Min(a, b) - rr, max = Vector3.Max(a, b) + rr;
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // The point of the shape's core (the box itself, or the segment of a round shape) nearest p.
        internal Vector3 Core(Vector3 p)
        {
            Vector3 c, s;
            if (Box(out c, out s))
            {
                Transform t = transform;
                Quaternion q = t.rotation;
                Vector3 ls = SafeScale(t.lossyScale), h = Abs(s) * 0.5f;
                Vector3 l = Div(Quaternion.Inverse(q) * (p - t.position), ls) - c;
                l = new Vector3(Math.Clamp(l.x, -h.x, h.x), Math.Clamp(l.y, -h.y, h.y), Math.Clamp(l.z, -h.z, h.z));
                return t.position + q * Vector3.Scale(l + c, ls);
            }
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            return OnSegment(a, b, p);
        }

        internal float CoreRadius
        {
            get
            {
                Vector3 c, s, a, b;
                float r;
                if (Box(out c, out s)) return 0f;
                Segment(out a, out b, out r);
                return r;
            }
        }

        internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l2 = Vector3.Dot(ab, ab);
            if (l2 < 1e-12f) return a;
            return a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / l2, 0f, 1f);
        }

        // Ray o + d*t (d normalised) against the shape grown by r. A ray starting inside does not hit.
        internal bool Cast(Vector3 o, Vector3 d, float r, out float dist, out Vector3 normal)
        {
            dist = 0f;
            normal = Vector3.zero;
            Vector3 c, s;
            if (Box(out c, out s))
            {
                Transform t = transform;
                Quaternion q = t.rotation;
                Vector3 ls = SafeScale(t.lossyScale);
                Quaternion iq = Quaternion.Inverse(q);
                Vector3 lo = Div(iq * (o - t.position), ls) - c, ld = Div(iq * d, ls);
                Vector3 h = Abs(s) * 0.5f + Div(new Vector3(r, r, r), Abs(ls));
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    float oi = Get(lo, i), di = Get(ld, i), hi = Get(h, i);
                    if (Math.Abs(di) < 1e-12f)
                    {
                        if (Math.Abs(oi) > hi) return false;
                        continue;
                    }
                    float t1 = (-hi - oi) / di, t2 = (hi - oi) / di, sg = -1f;
                    if (t1 > t2) { float x = t1; t1 = t2; t2 = x; sg = 1f; }
                    if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                    if (t2 < tmax) tmax = t2;
                }
                if (axis < 0 || tmin < 0f || tmax < tmin) return false;
                dist = tmin;
                normal = (q * Div(Axis(axis, sign), ls)).normalized;
                return true;
            }
            Vector3 a, b;
            float rad;
            Segment(out a, out b, out rad);
            rad += r;
            if ((o - OnSegment(a, b, o)).sqrMagnitude <= rad * rad) return false;
            bool hit = false;
            float best = float.PositiveInfinity;
            float tt;
            if (SphereHit(a, rad, o, d, out tt) && tt < best) { best = tt; hit = true; }
            if (SphereHit(b, rad, o, d, out tt) && tt < best) { best = tt; hit = true; }
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 u = ab / len;
                Vector3 dp = d - u * Vector3.Dot(d, u), op = (o - a) - u * Vector3.Dot(o - a, u);
                float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(op, dp), qc = Vector3.Dot(op, op) - rad * rad;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    tt = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(o + d * tt - a, u);
                    if (tt >= 0f && along >= 0f && along <= len && tt < best) { best = tt; hit = true; }
                }
            }
            if (!hit) return false;
            dist = best;
            Vector3 p = o + d * best;
            normal = (p - OnSegment(a, b, p)).normalized;
            return true;
        }

        static bool SphereHit(Vector3 c, float rad, Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - rad * rad;
            if (cc <= 0f || b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }

        // Round shape of a capsule-like collider; dir is the local axis (0 x, 1 y, 2 z).
        internal void Capsule(Vector3 center, float radius, float height, int dir, out Vector3 a, out Vector3 b, out float r)
        {
            Transform t = transform;
            Vector3 ls = Abs(t.lossyScale);
            float along = Get(ls, dir);
            float across = dir == 0 ? Math.Max(ls.y, ls.z) : dir == 1 ? Math.Max(ls.x, ls.z) : Math.Max(ls.x, ls.y);
            r = Math.Abs(radius) * across;
            float half = Math.Max(Math.Abs(height) * along * 0.5f - r, 0f);
            Vector3 c = t.position + t.rotation * Vector3.Scale(center, t.lossyScale);
            Vector3 u = t.rotation * Axis(dir, half);
            a = c - u;
            b = c + u;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool Box(out Vector3 c, out Vector3 s) { c = center; s = size; return true; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Transform t = transform;
            Vector3 ls = t.lossyScale;
            r = Math.Abs(radius) * Math.Max(Math.Abs(ls.x), Math.Max(Math.Abs(ls.y), Math.Abs(ls.z)));
            a = b = t.position + t.rotation * Vector3.Scale(center, ls);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override void Segment(out Vector3 a, out Vector3 b, out float r) { Capsule(center, radius, height, direction, out a, out b, out r); }
    }

    // An upright capsule moved by script; SimpleMove applies gravity and stands on what a ray finds below.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        float m_FallSpeed;
        bool m_Grounded;

        internal override void Segment(out Vector3 a, out Vector3 b, out float r) { Capsule(center, radius, height, 1, out a, out b, out r); }

        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            Transform t = transform;
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            float toBottom = t.position.y - (Math.Min(a.y, b.y) - r);
            Vector3 mid = (a + b) * 0.5f;
            m_FallSpeed += Physics.gravity.y * dt;
            float drop = -m_FallSpeed * dt;
            // The horizontal step is applied with no test against walls or other colliders in this
            // stub, unlike Unity, whose SimpleMove sweeps the capsule and stops or slides at
            // obstacles; only the downward ray below sets the new height.
            Vector3 p = t.position + new Vector3(speed.x, 0f, speed.z) * dt;
            RaycastHit hit;
            Vector3 from = new Vector3(p.x, mid.y, p.z);
            m_Grounded = Physics.Raycast(from, Vector3.down, out hit, mid.y - (t.position.y - toBottom) + drop + 1e-3f);
            if (m_Grounded)
            {
                p.y = hit.point.y + toBottom;
                m_FallSpeed = 0f;
            }
            else
                p.y -= drop;
            t.position = p;
            return m_Grounded;
        }
    }
}
