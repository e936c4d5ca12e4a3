/*
 * Tracks a structure's hit points; the first hit that leaves them under 20 sets it on fire once,
 * spawning the damage effect and retagging the target.
 */
using UnityEngine;

[System.Serializable]
public class BaseStructure : MonoBehaviour
{
	public float HitPoints = 100;
	public Transform DamageFX;
	public Transform DamageLocation;
	public GameObject DamageTarget;
	public bool OnFire;

	public virtual void Start ()
	{
	}

	public virtual void TakeDamage(float amount)
	{
		HitPoints -= amount;
		
		if(!(HitPoints<20) || OnFire)
			return;

		OnFire = true;
		Instantiate(DamageFX,DamageLocation.position,DamageLocation.rotation);
		DamageTarget.tag = "Damage";
	}
}
