using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Bomb : MonoBehaviour
{

	//tick Time
	public float tickTime = 5.0f;//time between placing the object and 
	//blast dammage
	public float blastRadius = 50.0f;
	
	public GameObject explosion;
	
	Material m_flashingMaterial;
	public Renderer bombRenderer;
	
	float m_StartTime;
	bool m_isExploding;

	public virtual void OnEnable ()
	{
		m_StartTime = Time.time;
		
		Material[] mats = bombRenderer.materials;
		// Assumes the renderer has at least two materials; the second is the one kept for
		// flashing.
		m_flashingMaterial = mats[1];
		mats[1] = m_flashingMaterial;
		bombRenderer.materials = mats;
		
	}

	public virtual void FixedUpdate ()
	{
		// m_isExploding makes the blast run only once even though FixedUpdate keeps ticking until
		// the object is destroyed.
		if (!m_isExploding && Time.time > m_StartTime + tickTime)
		{
			StartExplosion();
		}
	}

	public virtual void StartExplosion ()
	{
		m_isExploding = true;
			
		// Kinematic so the bomb stops moving while the effect plays and the object waits to be
		// destroyed.
		rigidbody.isKinematic = true;

		CheckEnemy(SpawnEvent.Me.EnemyListBeetle);
		CheckEnemy(SpawnEvent.Me.EnemyListCrab);
		CheckEnemy(SpawnEvent.Me.EnemyListMosquito);
		CheckEnemy(SpawnEvent.Me.EnemyListGiantBeetle);
		
		
		Kill();
		
		// Destruction is delayed five seconds; the renderer is already hidden by Kill.
		Destroy(gameObject, 5.0f);
		
	}

	public virtual void CheckEnemy (List<Transform> enemies )
	{
		float distance = 0.0f;//distance from bomb
		Vector3 fwd = transform.forward;//forward direction from bomb
		RaycastHit hit = new RaycastHit();//hitscan from bombs current location
		Vector3 pos = transform.position;//pos from bomb
		Vector3 dir = new Vector3();//direction to monster from bomb

		for(int i = enemies.Count - 1; i >= 0; i--)//run through every enemy, from the end: a kill removes itself from the list
		{
			distance = Vector3.Distance(enemies[i].transform.position, transform.position);//the distance of the enemy from this bomb
			
			if(distance < blastRadius)//in blast radius?
			{
				print ("stuff");
				//if so cast ray to check for line of sight
	            if(Physics.Raycast(pos, enemies[i].transform.position - pos, out hit, Mathf.Infinity) && hit.transform.IsChildOf(enemies[i]))
				{
					Debug.DrawLine(pos, enemies[i].transform.position, Color.white,10);
					dir = enemies[i].transform.position - pos;
					ArrayList hitSpawn = new ArrayList();
					hitSpawn.Add(hit.point);
					hitSpawn.Add(hit.normal);
					hitSpawn.Add("enemy"); //type of attack
					hitSpawn.Add("bomb"); //type of weapon
					hitSpawn.Add(dir.normalized);
			        // Damage falls with distance: 500 times what is left of the radius over the radius,
			        // so at 10 of a 50 radius it is 400.
			        hitSpawn.Add(500.0f*(blastRadius-distance)/blastRadius); // damage
					enemies[i].BroadcastMessage("MonsterHit",hitSpawn,SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public virtual void Kill ()
	{
		RaycastHit hit = new RaycastHit();
		Vector3 pos = transform.position;
		Quaternion rot=Quaternion.identity;
		// esablish if the bomb is on the ground or in the air and point the explosion up a little.
		if(Physics.Raycast(pos, -Vector3.up, out hit, Mathf.Infinity))//there is a floor below
		{
			// Explosion is tilted to match the floor normal; with no floor below, rot stays
			// identity.
			rot = Quaternion.FromToRotation(Vector3.up, hit.normal);	
		}
			
		//spawn explosion effect and pop...
		Instantiate(explosion, transform.position, rot);
		bombRenderer.enabled = false;
	}
	

	
}
