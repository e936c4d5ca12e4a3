/*
 * Routes hits on one collider of an enemy to the limb root that holds its hit points. Shielded
 * colliders only play a metal effect and pass no damage on. Other colliders play blood, add
 * BonusDamage and send MonsterHit to RootJoint. An explosion within its radius is turned into a
 * bomb hit built here.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class LimbCollider : MonoBehaviour
{
	[Header("Root of Limb")]
	public GameObject RootJoint;

	public bool shielded;

	[Header("Any Extra Damage for Weakspot")]
	public int BonusDamage;

	new public virtual void Start()
	{
		Messenger.use.Listen("gameplay", this);
	}

	public virtual void TakeDamage(ArrayList val)
	{
		if (this.shielded)
		{
			LevelManager.FXManager.SendMessage("MetalHit", val, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			LevelManager.FXManager.SendMessage("BloodHit", val, SendMessageOptions.DontRequireReceiver);
			float damageAmount = RuntimeServices.UnboxSingle(val[5]);
			damageAmount += this.BonusDamage;
			// The list is changed in place, so the caller's damage value now includes the bonus.
			val[5] = damageAmount;
			this.RootJoint.SendMessage("MonsterHit", val);
		}
	}

	public virtual void _Explosion(MessageExplosion msg)
	{
		float dis = Vector3.Distance(transform.position, msg.position);
		if (!(dis >= msg.radius))
		{
			Vector3 heading = Vector3.Normalize(transform.position - msg.position + (Vector3.up * 5));
			ArrayList val = new ArrayList();
			val.Add(transform.position);
			val.Add(heading);
			val.Add("enemy");
			val.Add("bomb");
			val.Add(heading);
			// Damage falls with distance: 500 at the centre, 250 at half the radius, 0 at the
			// edge.
			val.Add(500* (msg.radius - dis) / msg.radius);
			this.TakeDamage(val);
		}
	}
}
