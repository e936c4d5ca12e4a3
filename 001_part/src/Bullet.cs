/*
 * Moves a projectile straight ahead each frame and sorts what it hits by tag. A player hit posts a
 * hit message, a droid hit sends a TakeDamage list, and any other tagged collider is destroyed
 * against; the four surface tags also get an impact effect, spit or normal, from the effects
 * manager. Enemy and untagged colliders are passed through. A bullet still alive after five
 * seconds is removed.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Bullet : MonoBehaviour
{
	public int speed = 100;

	public Transform[] PockHit;
	public Transform[] PockMark;
	public Transform HitFlash;
	public LayerMask layerMask;
	public float spread = 1;
	public float AlertRadius = 30;
	public bool EnemySpit=false;

	private Vector3 startPoint;
	private Vector3 fwd;
	private Vector3 randomDir;
	private Vector3 newDir;
	private Vector3 forwardRelativePoint = Vector3.zero;
	private Vector3 hitPosition = Vector3.zero;
	private Vector3 hitNormal = Vector3.zero;


	private RaycastHit hit;
	private Collider hitCollider;
	private ArrayList tempList = new ArrayList();
	private float attackDamage = 0;
	public AudioClip[] SpitSounds;


	public virtual void Start () 
	{
		if(EnemySpit)
		{
			// Random.Range with ints excludes the upper bound, so any clip index can be picked;
			// the clip then plays only when Random.value exceeds 0.6, about two shots in five.
			audio.clip = SpitSounds[Random.Range(0,SpitSounds.Length)];
			if(Random.value>.6f)
				audio.Play();
		}
		
		Destroy(gameObject, 5);
	}

	public virtual void Update () 
	{	
		transform.Translate(Vector3.forward * Time.deltaTime * speed);
				
	}

	/// <summary>
	/// Until this is called attackDamage stays 0, and every hit reports zero damage.
	/// </summary>
	public virtual void SetProjectileDamage(float damage)
	{
		attackDamage = damage;
	}

	public virtual void OnTriggerEnter(Collider col)
	{
		if(col.transform.CompareTag("Player") || col.transform.CompareTag("FPSPlayer"))
		{	
			new MessagePlayerHit(transform.forward,attackDamage, "Bullet", speed);		
			Kill();
		}
		else if(col.transform.CompareTag("Droid"))
		{
			// The droid gets a fresh list in the order position, forward, damage, kind, so its
			// handler must read the entries by index in that order.
			tempList = new ArrayList();
			tempList.Add(transform.position);
			tempList.Add(transform.forward);
			tempList.Add(attackDamage);
			tempList.Add("bullet");
		
			col.gameObject.SendMessage("TakeDamage", tempList, SendMessageOptions.DontRequireReceiver);
			Kill();
		}
		else if(!col.transform.CompareTag("Enemy") && !col.transform.CompareTag("Untagged"))
		{	
			// The effect is placed at the bullet's position, facing back along its flight path.
			Vector3 hitPos = transform.position;
			Vector3 hitNormAdj = -transform.forward;
		
			switch(col.tag)
			{
				case "Dirt":
					// Surface cases reuse one list, clearing it first so only position and facing
					// are sent.
					tempList.Clear();
					tempList.Add(hitPos);
					tempList.Add(hitNormAdj);
					if(EnemySpit)
						LevelManager.FXManager.SendMessage("SpitHit", tempList, SendMessageOptions.DontRequireReceiver);
					else	
						LevelManager.FXManager.SendMessage("DirtHit", tempList, SendMessageOptions.DontRequireReceiver);
				break;
				
				case "Metal":
					tempList.Clear();
					tempList.Add(hitPos);
					tempList.Add(hitNormAdj);
					if(EnemySpit)
						LevelManager.FXManager.SendMessage("SpitHit", tempList, SendMessageOptions.DontRequireReceiver);
					else	
						LevelManager.FXManager.SendMessage("MetalHit", tempList, SendMessageOptions.DontRequireReceiver);
				break;
				
				case "Stone":
					tempList.Clear();
					tempList.Add(hitPos);
					tempList.Add(hitNormAdj);
					if(EnemySpit)
						LevelManager.FXManager.SendMessage("SpitHit", tempList, SendMessageOptions.DontRequireReceiver);
					else	
						LevelManager.FXManager.SendMessage("MetalHit", tempList, SendMessageOptions.DontRequireReceiver);
				break;
				
				case "Terrain":
					tempList.Clear();
					tempList.Add(hitPos);
					tempList.Add(hitNormAdj);
					if(EnemySpit)
						LevelManager.FXManager.SendMessage("SpitHit", tempList, SendMessageOptions.DontRequireReceiver);
					else	
						LevelManager.FXManager.SendMessage("DirtHit", tempList, SendMessageOptions.DontRequireReceiver);
				break;
			}
			
			Kill();
		}	
	}

	public virtual void Kill()
	{
		Destroy(gameObject);
	}
}
