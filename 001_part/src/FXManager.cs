/*
 * Places reusable particle systems at hit points and fires one random-sized burst per call,
 * usually also spawning a sound prefab at that point. Each handler takes an ArrayList whose
 * element 0 is the world position and element 1 the surface normal, and points the emitter along
 * that normal. The dirt handlers emit only when a ray cast down from above the hit first meets a
 * Terrain-tagged collider. Blood goes through m_blood and m_bloodBig, picked in Start and switched
 * later by _Graphics.
 */
using UnityEngine;
using System.Collections;

public class FXManager : MonoBehaviour {
	/// <summary>
	/// Static copy of surfaceColor set by the most recent Awake, so other code can read it without
	/// a reference.
	/// </summary>
	public static Color LevelSurfaceColor;

	public ParticleSystem dirt;
	public ParticleSystem spark;
	public ParticleSystem pebbles;
	public ParticleSystem blood;
	public ParticleSystem bloodBig;
	
	public ParticleSystem bloodCE;
	public ParticleSystem bloodBigCE;
	
	public ParticleSystem spit;
	public ParticleSystem dirtCrab;
	public Transform[] PockMark;
	
	public Transform HiveLevelUpFX;
	public Transform SurfaceLevelUpFX;
	
	public Transform Sound_DirtHit;
	public Transform Sound_RockHit;
	public Transform Sound_BloodHit;
	public Transform Sound_BloodHitBig;
	public Transform Sound_Spit;
	public Transform Sound_CrabWalk;
	
	public float OverBrightAmount	= 1.0f;

	public Color surfaceColor;
	public LayerMask layerMask;
	
	/// <summary>
	/// Unassigned until Start runs; BloodHit and BigBloodHit emit through these, which hold either
	/// the plain or the CE system.
	/// </summary>
	ParticleSystem m_blood;
	ParticleSystem m_bloodBig;
	
	public void Awake () 
	{
		LevelSurfaceColor = surfaceColor;
		pebbles.startColor = surfaceColor;
	}
	
	public void Start()
	{
		// Only the exact string "HIGH" selects the CE systems; any other value uses the plain
		// ones.
		if(DevicePrefs.Quality == "HIGH")
		{
			m_blood = bloodCE;
			m_bloodBig = bloodBigCE;
		}		
		else
		{
			m_blood = blood;
			m_bloodBig = bloodBig;
		}
		
		Messenger.use.Listen("graphics", this);
	}
	
	public void DirtHit(System.Collections.ArrayList val)
	{
		Vector3 pos = (Vector3)val[0];
		Vector3 normal = (Vector3)val[1];
		Quaternion normalRot = Quaternion.FromToRotation (Vector3.forward, normal);
		Instantiate(Sound_DirtHit, pos, Quaternion.identity);
		dirt.transform.position = (Vector3)val[0];
		dirt.transform.rotation = normalRot;
		// Adding a random offset of up to 0.6 to the unit forward vector scatters each burst; an
		// offset of (0.6, 0, 0) tilts it about 31 degrees.
		dirt.transform.LookAt(dirt.transform.position + (dirt.transform.forward + (Random.insideUnitSphere * 0.6f)));
		
		RaycastHit info;
		// Starting 10 units up lets the downward ray find the ground under the hit; if nothing is
		// hit or the hit is not terrain, the sound still plays but no dirt or pebbles appear.
		Vector3 start = dirt.transform.position + (Vector3.up * 10.0f);
		
		if(Physics.Raycast(start, Vector3.down, out info, Mathf.Infinity, layerMask))
		{
			if(!info.collider.CompareTag("Terrain"))
				return;

			dirt.startColor = surfaceColor;
			pebbles.startColor = surfaceColor;
			dirt.Emit (Random.Range (20, 30));

			pebbles.transform.position = pos;
			pebbles.transform.rotation = normalRot;
			// The int overload's upper bound is exclusive, so this always emits one pebble.
			pebbles.Emit (Random.Range (1, 2));
		}
	}
	
	/// <summary>
	/// Forwards to CrabSpit, so both names play the same spit effect.
	/// </summary>
	public void SpitHit(System.Collections.ArrayList val)
	{
		CrabSpit(val);
	}
	
	/// <summary>
	/// Same as DirtHit but silent and heavier: 30 to 39 dirt particles and 4 to 6 pebbles.
	/// </summary>
	public void DirtHitBeetle(System.Collections.ArrayList val)
	{
		Vector3 pos = (Vector3)val[0];
		Vector3 normal = (Vector3)val[1];
		Quaternion normalRot = Quaternion.FromToRotation (Vector3.forward, normal);
		dirt.transform.position = (Vector3)val[0];
		dirt.transform.rotation = normalRot;
		dirt.transform.LookAt(dirt.transform.position + (dirt.transform.forward + (Random.insideUnitSphere * 0.6f)));
		
		RaycastHit info;
		Vector3 start = dirt.transform.position + (Vector3.up * 10.0f);
		
		if(Physics.Raycast(start, Vector3.down, out info, Mathf.Infinity, layerMask))
		{
			if(!info.collider.CompareTag("Terrain"))
				return;

			dirt.startColor = surfaceColor;
			pebbles.startColor = surfaceColor;
			dirt.Emit (Random.Range (30, 40));
			
			pebbles.transform.position = pos;
			pebbles.transform.rotation = normalRot;
			pebbles.Emit (Random.Range (4, 7));
		}
	}
	
	public void DirtHitCrab(System.Collections.ArrayList val)
	{
		Vector3 pos = (Vector3)val[0];
		Vector3 normal = (Vector3)val[1];
		Quaternion normalRot = Quaternion.FromToRotation (Vector3.forward, normal);
		Instantiate(Sound_CrabWalk, pos, Quaternion.identity);
		dirtCrab.transform.position = (Vector3)val[0];
		dirtCrab.transform.rotation = normalRot;
		dirtCrab.transform.LookAt(dirtCrab.transform.position + (dirtCrab.transform.forward + (Random.insideUnitSphere * 0.2f)));
		
		RaycastHit info;
		Vector3 start = dirtCrab.transform.position + (Vector3.up * 10.0f);
		
		if(Physics.Raycast(start, Vector3.down, out info, Mathf.Infinity, layerMask))
		{
			if(!info.collider.CompareTag("Terrain"))
				return;

			dirtCrab.startColor = surfaceColor;
			pebbles.startColor = surfaceColor;
			dirtCrab.Emit (Random.Range (8, 12));
			
			pebbles.transform.position = pos;
			pebbles.transform.rotation = normalRot;
			pebbles.Emit (Random.Range (6, 8));
		}
	}
	
	/// <summary>
	/// No ground check here, so sparks emit wherever this is called: 5 to 14 per hit.
	/// </summary>
	public void MetalHit(System.Collections.ArrayList val)
	{
		Vector3 pos = (Vector3)val[0];
		Vector3 normal = (Vector3)val[1];
		Quaternion normalRot = Quaternion.FromToRotation (Vector3.forward, normal);
		Instantiate(Sound_RockHit, pos, Quaternion.identity);
		
		spark.transform.position = pos;
		spark.transform.rotation = normalRot;
		spark.Emit (Random.Range (5, 15));
	}
	
	public void BloodHit(System.Collections.ArrayList val)
	{
		Vector3 pos = (Vector3)val[0];
		Vector3 normal = (Vector3)val[1];
		// Lowering the normal by 0.3 aims the blood away from the surface and slightly downward.
		normal = normal - new Vector3 (0, 0.3f, 0);
		Quaternion normalRot = Quaternion.FromToRotation (Vector3.forward, normal);
		Instantiate(Sound_BloodHit, pos, Quaternion.identity);
		
		m_blood.transform.position = pos;
		m_blood.transform.rotation = normalRot;
		// A random roll of 0 to 359 degrees about the emitter's z axis keeps repeated splashes
		// from looking identical.
		int randRot = Random.Range(0, 360);
		Vector3 angles = m_blood.transform.localEulerAngles;
		angles.z = randRot;
		m_blood.transform.localEulerAngles = angles;
		m_blood.Emit (Random.Range (10, 20));
		
		// Sparks reuse the blood orientation and add 10 to 14 particles to each splash.
		spark.transform.position = pos;
		spark.transform.rotation = normalRot;
		spark.Emit (Random.Range (10, 15));
	}
	
	public void BigBloodHit(System.Collections.ArrayList val)
	{
		Vector3 pos = (Vector3)val[0];
		Vector3 normal = (Vector3)val[1];
		// Raising the normal by 0.5 tilts the spray upward; a horizontal normal (1, 0, 0) becomes
		// (1, 0.5, 0), about 27 degrees above horizontal.
		normal = normal + new Vector3 (0, 0.5f, 0);
		Quaternion normalRot = Quaternion.FromToRotation (Vector3.forward, normal);
		Instantiate(Sound_BloodHitBig, pos, Quaternion.identity);
		m_bloodBig.transform.position = pos;
		m_bloodBig.transform.rotation = normalRot;
		m_bloodBig.Emit (Random.Range (150, 200));
	}
	
	public void CrabSpit(System.Collections.ArrayList val)
	{
		Vector3 pos = (Vector3)val[0];
		Vector3 normal = (Vector3)val[1];
		Quaternion normalRot = Quaternion.FromToRotation (Vector3.forward, normal);
		Instantiate(Sound_Spit, pos, Quaternion.identity);
		
		spit.transform.position = (Vector3)val[0];
		spit.transform.rotation = normalRot;
		spit.Emit (Random.Range (10, 15));
	}
	
	public void _Graphics(MessageGraphics msg)
	{
		// Settings above 2 choose the CE systems, 2 or below the plain ones; this numeric check is
		// separate from the string check in Start.
		if(msg.setting > 2){
			m_blood = bloodCE;
			m_bloodBig = bloodBigCE;
		}else{
			m_blood = blood;
			m_bloodBig = bloodBig;
		}
	}
}
