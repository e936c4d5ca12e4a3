/*
 * Runs a turret as a two-state machine: while idle it spins its gun base, and after an
 * Enemy-tagged collider enters its trigger it turns toward that enemy and fires on a cooldown.
 */
using System;
using UnityEngine;

[Serializable]
public class Turret : MonoBehaviour
{
	public State state = State.IDLE;
	public Transform gunBase;
	public float idleSpeed = 10;
	public float attackSpeed = 20;
	public Transform bulletPrefab;
	public Transform bulletTarget;
	public Transform deathExplosion;
	private float nextFire;
	public float fireRate = 1.5f;
	private Transform target;

	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
		switch (state)
		{
			case (State.IDLE):
				gunBase.Rotate(Vector3.forward * Time.deltaTime * idleSpeed);
	            break;
	
	        case (State.ATTACK):
				if (target != null)
				{
					Vector3 gunToTargetVector = target.position - gunBase.position;
					// The negated dot of gun-up with the target offset shrinks to zero as up
					// becomes perpendicular to it, so turning slows as the gun lines up; a dot of
					// 2 at attackSpeed 20 turns -40 degrees per second.
					float dotUpTarget = -Vector3.Dot(gunBase.up, gunToTargetVector);
	            	gunBase.Rotate(Vector3.forward * dotUpTarget * attackSpeed * Time.deltaTime);

					// nextFire starts at 0, so the first shot is immediate, and Shoot then pushes
					// it fireRate seconds ahead.
					if (Time.time > nextFire)
						Shoot();
				}
		        break;
        }
	}

	public virtual void OnTriggerEnter ( Collider other  ){
		print(other.gameObject.name);
		if (other.CompareTag("Enemy")){
			state = State.ATTACK;
			target = other.transform;
		}
	}

	public virtual void Shoot (){
		nextFire = (Time.time + fireRate);
		Instantiate(bulletPrefab, bulletTarget.position, bulletTarget.rotation);
	}

	public virtual void Explode (){
		Instantiate(deathExplosion, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}

	public virtual void Main (){
	}
}
