/*
 * Launches an enemy upward when this body strikes it head on.
 */
using System;

[Serializable]
public class Bumper : UnityEngine.MonoBehaviour
{
    public Bumper()
    {
    }

    public virtual void OnCollisionEnter(UnityEngine.Collision collision)
    {
        UnityEngine.ContactPoint contactPoint = collision.contacts[0];
        UnityEngine.Vector3 forward = UnityEngine.Vector3.Normalize(this.transform.TransformDirection(UnityEngine.Vector3.forward));
        UnityEngine.Vector3 toContact = UnityEngine.Vector3.Normalize(contactPoint.point - this.transform.position);
        // Both vectors are unit length, so a dot above 0.8 means the contact lies within about 37
        // degrees of straight ahead.
        float dot = UnityEngine.Vector3.Dot(forward, toContact);
        if (collision.collider.CompareTag("EnemyBody") && dot > 0.8f)
        {
            UnityEngine.Transform parent = collision.collider.transform.parent;
            UnityEngine.Rigidbody enemyBody = parent.rigidbody;
            // Force grows with this body's speed: at 2 units per second the upward push is 50,000,
            // applied at the contact point.
            enemyBody.AddForceAtPosition(UnityEngine.Vector3.up * 25000 * this.rigidbody.velocity.magnitude, contactPoint.point);
        }
    }
}
