// Stand-in for the Unity engine: rigidbodies (plain force integration), collisions, contacts and joints.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 centerOfMass;

        // What was added since the last step: per-second changes (Force, Acceleration) and
        // instant ones (Impulse, VelocityChange), for velocity and angular velocity.
        Vector3 m_Accel, m_DeltaV, m_AngAccel, m_DeltaW;
        const float MaxAngularVelocity = 7f;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value) constraints |= RigidbodyConstraints.FreezeRotation;
                else constraints &= ~RigidbodyConstraints.FreezeRotation;
            }
        }

        Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        float Mass { get { return mass > 1e-7f ? mass : 1e-7f; } }

        // Diagonal inertia of a solid box the size of this object's collider bounds (world axes).
        Vector3 Inertia()
        {
            Collider c = GetComponent<Collider>();
            Vector3 e = c != null ? c.bounds.extents : new Vector3(0.5f, 0.5f, 0.5f);
            float m = Mass, min = 1e-4f * m;
            return new Vector3(Math.Max(m * (e.y * e.y + e.z * e.z) / 3f, min),
                               Math.Max(m * (e.x * e.x + e.z * e.z) / 3f, min),
                               Math.Max(m * (e.x * e.x + e.y * e.y) / 3f, min));
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force / Mass; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: m_DeltaV += force / Mass; break;
                default: m_DeltaV += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }

        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            {
                Vector3 i = Inertia();
                torque = new Vector3(torque.x / i.x, torque.y / i.y, torque.z / i.z);
            }
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) m_AngAccel += torque;
            else m_DeltaW += torque;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        // Pushes away from the position, fading linearly to nothing at the radius (radius 0: no fading);
        // upwardsModifier lowers the apparent centre so that bodies are lifted.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 c = worldCenterOfMass;
            float dist = (c - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            Vector3 dir = c - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce(dir * (explosionForce * scale), mode);
        }

        // One fixed step: forces, gravity and drag change the velocities, which then move the transform.
        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                Vector3 g = useGravity ? Physics.gravity : Vector3.zero;
                velocity += (m_Accel + g) * dt + m_DeltaV;
                velocity *= Math.Clamp(1f - drag * dt, 0f, 1f);
                angularVelocity += m_AngAccel * dt + m_DeltaW;
                angularVelocity *= Math.Clamp(1f - angularDrag * dt, 0f, 1f);
                if (angularVelocity.magnitude > MaxAngularVelocity) angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
                RigidbodyConstraints k = constraints;
                velocity = new Vector3(Has(k, RigidbodyConstraints.FreezePositionX) ? 0f : velocity.x,
                                       Has(k, RigidbodyConstraints.FreezePositionY) ? 0f : velocity.y,
                                       Has(k, RigidbodyConstraints.FreezePositionZ) ? 0f : velocity.z);
                angularVelocity = new Vector3(Has(k, RigidbodyConstraints.FreezeRotationX) ? 0f : angularVelocity.x,
                                              Has(k, RigidbodyConstraints.FreezeRotationY) ? 0f : angularVelocity.y,
                                              Has(k, RigidbodyConstraints.FreezeRotationZ) ? 0f : angularVelocity.z);
                Transform t = transform;
                // This step moves the transform straight by the velocity and checks no colliders.
                // In Unity, the physics solver also stops bodies where they touch colliders.
                if (velocity != Vector3.zero) t.position += velocity * dt;
                float w = angularVelocity.magnitude;
                if (w > 1e-7f)
                {
                    Quaternion q = Quaternion.AngleAxis(w * dt * 57.29578f, angularVelocity / w) * t.rotation;
                    float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                    t.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
                }
            }
            m_Accel = m_DeltaV = m_AngAccel = m_DeltaW = Vector3.zero;
        }

        static bool Has(RigidbodyConstraints k, RigidbodyConstraints f) { return (k & f) != 0; }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    // What a receiver of OnCollisionEnter learns about the other side.
    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Rigidbody;
        internal Vector3 m_RelativeVelocity;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];

        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Rigidbody; } }
        public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider != null ? m_Collider.transform : null; } }
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider != null ? m_Collider.gameObject : null; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }

    public struct JointLimits
    {
        public float min;
        public float max;
    }

    // Joints only keep their settings: bodies are not held together.
    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    [RequireComponent(typeof(Rigidbody))]
    public class HingeJoint : Joint
    {
        public bool useLimits;
        public JointLimits limits;
    }
}
