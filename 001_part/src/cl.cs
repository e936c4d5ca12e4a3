/*
 * Gives a physics piece a push on each hit and destroys Parent after hitPoints hits.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class cl : MonoBehaviour
{
    public float forceAmount;

    public float torqueAmount;

    public int hitPoints;

    public GameObject Parent;

    public bool ExplosiveJoint;

    public float Radius;

    public float UpMod = 5f;

    public cl()
    {
        this.forceAmount = 50f;
        this.torqueAmount = 50f;
        this.hitPoints = 50;
        this.Radius = 15f;
    }

    new public virtual void Start()
    {
        // An explosive joint is thrown at spawn: an explosion force of ten times forceAmount (500
        // by default) within Radius with UpMod lift, plus a push of the same size along its local
        // left.
        if (this.ExplosiveJoint)
        {
            rigidbody.AddExplosionForce(this.forceAmount * 10, transform.position, this.Radius, this.UpMod);
            rigidbody.AddRelativeForce(Vector3.left * this.forceAmount * 10);
        }
    }

    public virtual void TakeDamage(ArrayList val)
    {
        Vector3 ctr = (Vector3)val[0];
        Vector3 heading = (Vector3)val[1];
        Quaternion rot = Quaternion.FromToRotation(Vector3.forward, heading);
        rigidbody.AddForce(-heading * this.forceAmount);
        rigidbody.AddTorque(Vector3.Scale(UnityEngine.Random.insideUnitSphere, Vector3.one) * this.torqueAmount);
        // Each hit costs one point whatever its damage, so with the default of 50 the fiftieth
        // call destroys Parent.
        this.hitPoints--;
        if (this.hitPoints <= 0)
        {
            UnityEngine.Object.Destroy(this.Parent);
        }
    }
}
