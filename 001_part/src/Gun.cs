using UnityEngine;
using System.Collections;

/// <summary>
/// The boarded vehicle's gun. While fire is held it shoots along its forward axis, or launches the
/// vehicle's missiles when set to "missile", one of its missiles each (GameController.PlayerMissiles);
/// bullets use ammo and heat it (GameController.GunOverheat, 1 cool to 0 overheated), and an
/// overheated gun waits until fully cool. It locks on to the enemy it points at, for the reticle and
/// the hovercraft's aim assist.
/// </summary>
[System.Serializable]
public class Gun : MonoBehaviour
{
	/// <summary>
	/// Spread of the current burst, read by the reticle.
	/// </summary>
	[System.NonSerialized]
	public static float burstSpread;
	
	public LayerMask layerMask = -1;
	public float range = 500;
	public float damage = 10;
	public float shootingRate = 0.1f;
	public float missileRate = 1f;
	public float missiles = 8;
	public float missilesMax = 8;
	public float heatPerShot = 0.02f;
	public float coolRate = 0.25f;
	public float burstRate = 0.05f;
	public float burstMax = 1.5f;
	public Transform MuzzleFlash;
	
	private string gunType = "bullet";
	private float nextFire;
	private float nextMissile;
	private bool overheated;
	
	public virtual void Update()
	{
		// Only the gun of the vehicle the player drives (GameController.PlayerTransform).
		if(GameController.PlayerTransform == null || !transform.IsChildOf(GameController.PlayerTransform))
			return;
		if(GameController.State != GameState.GAME || GameController.IsPlayerDead)
			return;
		LockOn();
		
		bool firing = InputManager.Firing || InputManager.shootButtonDown;
		if((firing && gunType == "missile" || InputManager.FiringSpecial || InputManager.missileButtonDown) && Time.time > nextMissile && missiles > 0)
		{
			nextMissile = Time.time + missileRate;
			GameController.PlayerMissiles = --missiles;
			SendMessageUpwards("FireMissile", SendMessageOptions.DontRequireReceiver);
		}
		
		if(firing && gunType == "bullet" && !overheated && GameController.PlayerAmmo > 0)
		{
			if(Time.time > nextFire)
				Shoot();
		}
		else
		{
			burstSpread = 0;
			GameController.GunOverheat = Mathf.Min(1, GameController.GunOverheat + coolRate * Time.deltaTime);
			if(overheated && GameController.GunOverheat >= 1)
			{
				overheated = false;
				GameController.Me.StartCoroutine("FinishedCooling");
			}
		}
	}
	
	/// <summary>
	/// One shot: a ray along the barrel, spread by the burst; an enemy hit gets TakeDamage with the
	/// hit list [point, normal, "enemy", "bullet", direction, damage].
	/// </summary>
	public virtual void Shoot()
	{
		nextFire = Time.time + shootingRate;
		GameController.Me.UpdateAmmoCount(GameController.PlayerAmmo - 1);
		GameController.GunOverheat -= heatPerShot;
		if(GameController.GunOverheat <= 0)
		{
			GameController.GunOverheat = 0;
			overheated = true;
		}
		burstSpread = Mathf.Min(burstSpread + burstRate, burstMax);
		if(MuzzleFlash != null)
			Instantiate(MuzzleFlash, transform.position, transform.rotation);
		
		Vector3 dir = (transform.forward + Random.insideUnitSphere * burstSpread * 0.01f).normalized;
		RaycastHit hit;
		GameController.HitEnemy = false;
		GameController.HitRange = 1;
		if(Physics.Raycast(transform.position, dir, out hit, range, layerMask) && IsEnemy(hit.collider))
		{
			ArrayList val = new ArrayList();
			val.Add(hit.point);
			val.Add(hit.normal);
			val.Add("enemy");
			val.Add("bullet");
			val.Add(dir);
			val.Add(damage);
			hit.collider.gameObject.SendMessage("TakeDamage", val, SendMessageOptions.DontRequireReceiver);
			GameController.HitEnemy = true;
			GameController.HitRange = hit.distance / range;
		}
	}
	
	/// <summary>
	/// Fire button pressed (GameController.StartShooting and the vehicle panel's Button_Shoot); the
	/// touch that pressed it releases it (InputManager.RightEndTouch).
	/// </summary>
	public virtual void ZoomOn()
	{
		InputManager.shootButtonDown = true;
	}
	
	/// <summary>
	/// The vehicle panel's Button_Missile.
	/// </summary>
	public virtual void MissileOn()
	{
		InputManager.missileButtonDown = true;
	}
	
	/// <summary>
	/// Set when this becomes the boarded vehicle's gun and by GunToggle; the HUD shows its missiles.
	/// </summary>
	public virtual void ActivateGunType(string type)
	{
		gunType = type;
		GameController.PlayerMissiles = missiles;
		GameController.PlayerMissilesMax = missilesMax;
	}
	
	/// <summary>
	/// The vehicle is docked: firing and lock-on stop.
	/// </summary>
	public virtual void TurnOffGun()
	{
		burstSpread = 0;
		InputManager.shootButtonDown = false;
		InputManager.missileButtonDown = false;
		if(PlayerOsiris.isLockedOn)
			GameController.Me.LockOnLost();
		PlayerOsiris.isLockedOn = false;
		PlayerOsiris.lockOnTarget = null;
	}
	
	private void LockOn()
	{
		RaycastHit hit;
		Transform target = null;
		if(Physics.Raycast(transform.position, transform.forward, out hit, range, layerMask) && IsEnemy(hit.collider))
			target = hit.transform;
		if(target != null && target != PlayerOsiris.lockOnTarget)
			GameController.Me.LockOnDetected(target);
		else if(target == null && PlayerOsiris.isLockedOn)
			GameController.Me.LockOnLost();
		PlayerOsiris.isLockedOn = target != null;
		PlayerOsiris.lockOnTarget = target;
	}
	
	private bool IsEnemy(Collider other)
	{
		return other.CompareTag("Enemy") || other.CompareTag("EnemyBody");
	}
}
