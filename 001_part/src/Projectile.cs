/*
 * Start arms a fuse that calls StartExplosion. Each physics step, FixedUpdate may steer toward an
 * enemy or point, refreshes the tracked hit point with a ray along the direction of travel, and
 * pushes forward. KillProjectile, used on collision and when the point falls behind, sends a
 * MessageExplosion before exploding. The fuse calls StartExplosion directly. StartExplosion runs
 * only once, then Kill spawns the effect and hides the missile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Missile pushed by forward force. It explodes on contact, when the fuse runs out, or once its
/// tracked hit point (its target, or the first surface found ahead) falls behind it.
/// </summary>
[Serializable]
[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour
{
	public ParticleEmitter[] Smoke;
	public GameObject explosion;
	public Renderer missileRenderer;
	public float destroyDelay;
	public float blastRadius = 75;
	public float timeOut = 3.0f;
	public GameObject[] objectsToDestroy;
	public GameObject[] objectsToDestroyTimed;
	public float DestroyTime;
	public bool HeatSeekingMissile;
	public float BurstSpread;
	public LayerMask layerMask;
	public float Speed;
	public float minTurnRate;
	public float maxTurnRate;
	private float m_startTime;
	private bool m_isExploding = false;
	private float TurnRate;
	private Vector3 TargetPos;
	private Vector3 m_hitPoint;
	private Vector3 m_hitNormal;
	public ContactPoint contact;
	private Quaternion rotation;
	private Transform Target;
	private Transform currentTarget;
	private EMissileMove m_eMissileMove = EMissileMove.NONE;
	private Transform m_enemyTarget;
	private Vector3 m_targetPoint;
	private bool hasTarget;

	public virtual void Start()
	{
		// A positive destroyDelay replaces timeOut. At 0, the fuse is timeOut (3 seconds by
		// default).
		if (destroyDelay > 0)
			Invoke("StartExplosion", destroyDelay);
		else
			Invoke("StartExplosion", timeOut);
		m_startTime = Time.time;
	}

	public virtual void FixedUpdate()
	{
		if (m_isExploding)
			return;
		// Below a speed of about 2.24 (squared speed 5), the velocity direction is unreliable, so
		// the facing direction is used.
		var targetDirection = this.rigidbody.velocity.sqrMagnitude <= 5 ? this.transform.forward : this.rigidbody.velocity;
		targetDirection.Normalize();
		var testDirection = (m_hitPoint - this.transform.position);
		testDirection.Normalize();
		var directionDot = Vector3.Dot(targetDirection, testDirection);
		// A dot of 0.1 or less means the tracked point is about 84° or more off the direction of
		// travel, that is, beside or behind.
		if (hasTarget && directionDot <= 0.1f)
		{
			KillProjectile();
		}
		if (HeatSeekingMissile)
		{
			// The turn rate rises from minTurnRate to maxTurnRate over the first 0.65 seconds and
			// then stays at the maximum, since Lerp clamps. At 0.325 seconds it is midway.
			TurnRate = Mathf.Lerp(minTurnRate, maxTurnRate, (Time.time - m_startTime) / 0.65f);
			var targetDir = new Vector3();
			var toRotation = new Quaternion();
			var moveMode = m_eMissileMove;
			if (moveMode == EMissileMove.SEEK_ENEMY && m_enemyTarget != null)
			{
				targetDir = m_enemyTarget.position - this.transform.position; 
				targetDir.Normalize();
				toRotation = Quaternion.LookRotation(targetDir, Vector3.up);
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, toRotation, Time.deltaTime * TurnRate);
			}
			else if (moveMode == EMissileMove.TARGET_POINT)
			{
				targetDir = m_targetPoint - this.transform.position;
				targetDir.Normalize();
				toRotation = Quaternion.LookRotation(targetDir, Vector3.up);
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, toRotation, Time.deltaTime * TurnRate);
			}
		}
		var hit = new RaycastHit();
		// Any surface on layerMask within 2000 units ahead replaces the tracked point, including
		// one seeded by SetTargetEnemy or SetTargetDestination.
		if (Physics.Raycast(this.transform.position, targetDirection, out hit,  2000f, layerMask))
		{
			m_hitPoint = hit.point;
			m_hitNormal = hit.normal;
			hasTarget = true;
		}
		this.rigidbody.AddRelativeForce(Vector3.forward * Speed);
	}

	public virtual void CheckEnemy(List<Transform> enemies)
	{
		var distance = 0E+00f;
		var hit = new RaycastHit();
		var startPoint = this.transform.position;
		var monsterdirection = new Vector3();
		for (int i = 0; i < enemies.Count; i++)
		{
			// Only enemies strictly inside blastRadius count, and only when a ray toward them hits
			// the enemy first.
			distance = Vector3.Distance(enemies[i].position, this.transform.position);
			if (distance >= blastRadius)
				continue;
			print("stuff");
			if (Physics.Raycast(startPoint, enemies[i].position - startPoint, out hit, Mathf.Infinity) && hit.transform.IsChildOf(enemies[i]))
			{
				Debug.DrawLine(startPoint, enemies[i].position, Color.white, 10);
				monsterdirection = enemies[i].transform.position - startPoint;
				// MonsterHit receives an ArrayList in this fixed order: hit point, normal, two tag
				// strings, unit direction from the blast, and strength.
				var vals = new ArrayList();
				vals.Add(hit.point);
				vals.Add(hit.normal);
				vals.Add("enemy");
				vals.Add("bomb");
				vals.Add(monsterdirection.normalized);
				// The value falls with distance: 1000 * (blastRadius - distance) / blastRadius, so 30
				// of 75 gives 600.
				vals.Add(1000f * (blastRadius - distance) / blastRadius);
				enemies[i].BroadcastMessage("MonsterHit", vals, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public virtual bool EnemyNear(List<Transform> enemies)
	{
		var distance = 0E+00f;
		for (int i = 0; i < enemies.Count; i++)
		{
			distance = Vector3.Distance(enemies[i].position, this.transform.position);
			// Looks four times as far as the blast, 300 by default. The first enemy in range is
			// stored in Target.
			if (distance >= blastRadius * 4)
				continue;
			Target = enemies[i];
			return true;
		}
		return false;
	}

	public virtual void SetTarget(Transform targetObj)
	{
		// Only records the position. Steering uses SetTargetEnemy or SetTargetDestination.
		TargetPos = targetObj.position;
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		KillProjectile();
	}

	public virtual void KillProjectile()
	{
		new MessageExplosion(this.transform.position, blastRadius);
		StartExplosion();
	}

	public virtual void StartExplosion()
	{
		// Guards against a second explosion when a collision, the behind-check and the fuse all
		// fire.
		if (m_isExploding)
			return;
		// Outside the two named scenes, the camera shakes at strength 1.5 for 0.4 seconds.
		if (Application.loadedLevelName != "UI_MissionGarage" && Application.loadedLevelName != "UI_MissionGarageBetaVehicles test")
		{
			NoiseMovement.Me.NewNoiseAmount(1.5f);
			NoiseMovement.Me.NoiseTimed(0.4f);
		}
		m_isExploding = true;
		this.rigidbody.isKinematic = true;
		Kill();
		// The object remains for 5 seconds after the explosion, with its renderer and collider off
		// and smoke emission stopped.
		UnityEngine.Object.Destroy(this.gameObject, 5);
	}

	public virtual void Kill()
	{
		// The explosion appears at the last tracked hit point with its up axis along the surface
		// normal, not at the missile; with no point tracked, at the missile.
		UnityEngine.Object.Instantiate(explosion, hasTarget ? m_hitPoint : transform.position, Quaternion.FromToRotation(Vector3.up, m_hitNormal));
		missileRenderer.enabled = false;
		this.collider.enabled = false;
		for (int i = 0; i < Smoke.Length; i++){
			Smoke[i].emit = false;}
	}

	public virtual void SetTargetEnemy(Transform enemyTarget)
	{
		m_eMissileMove = EMissileMove.SEEK_ENEMY;
		m_enemyTarget = enemyTarget;
		// Seeds the tracked point with the enemy's current position, so the behind-check works
		// before any ray hits.
		m_hitPoint = m_enemyTarget.position;
		hasTarget = true;
	}

	public virtual void SetTargetDestination(Vector3 targetPoint)
	{
		m_eMissileMove = EMissileMove.TARGET_POINT;
		m_targetPoint = targetPoint;
		m_hitPoint = m_targetPoint;
		hasTarget = true;
	}

	public virtual void Main()
	{
	}
}
