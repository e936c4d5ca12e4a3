// Stand-in for the UFPS first-person package: the player walks, turns and falls on its CharacterController, and its camera's weapon shoots through the game's hooks.
using System.Collections;
using UnityEngine;

public class vp_FPSPlayer : MonoBehaviour
{
	public static vp_FPSPlayer Instance;

	public EWeapon debugWeapon;
	public float speed = 0.15f;		// units a physics step at full stick (UpdateMovementSpeed)
	public float lookSpeed = 180;	// degrees a second at full stick
	public float pushDamping = 5;	// share of a push lost each second
	public Vector3 force;			// the push under way (AddForce), units a second

	void Awake()
	{
		Instance = this;
	}

	// While the game has the player on foot: the left stick walks, the right one turns (yaw here, pitch on
	// the camera child), and the body falls onto what is below it.
	void Update()
	{
		if (GameController.PlayerTransform != transform)
			return;
		Vector2 move = InputManagerFPS.LeftThumbStickVector, look = InputManagerFPS.RightThumbStickVector;
		float turn = lookSpeed * Time.deltaTime;
		transform.Rotate(0, look.x * turn, 0);
		Transform head = transform.Find("FPSCamera");
		Vector3 e = head.localEulerAngles;
		head.localEulerAngles = new Vector3(Mathf.Clamp((e.x > 180 ? e.x - 360 : e.x) - look.y * turn, -80, 80), e.y, e.z);
		Vector3 walk = Vector3.ClampMagnitude(transform.right * move.x + transform.forward * move.y, 1) * speed / Time.fixedDeltaTime;
		GetComponent<CharacterController>().SimpleMove(walk + force);
		force *= Mathf.Max(0, 1 - pushDamping * Time.deltaTime);
	}

	void UpdateMovementSpeed(float s)
	{
		speed = s;
	}

	void AddForce(Vector3 f)
	{
		force += f;
	}

	void Reload(int amount)
	{
		transform.Find("FPSCamera").SendMessage("Reload", amount);
	}

	void SetPosition(Vector3 p)
	{
		transform.position = p;
	}

	void SetRotation(Vector3 eulerAngles)
	{
		transform.eulerAngles = eulerAngles;
	}
}

// The camera with the weapon: while Fire is held on foot it shoots a ray ahead, TakeDamage to an enemy hit.
// Ammo: a loaded clip plus a reserve; the game is told the clip's rounds and, at each reload, the rounds carried.
public class vp_FPSCamera : MonoBehaviour
{
	public float rollForce;
	public bool shake;
	public Vector3 force;
	public int clipSize = 48;			// as the game's PlayerClipSize
	public int clips = 5;				// carried at a full load (UpdateShootingStats x)
	public float rate = 0.2f;			// seconds between shots (y)
	public float damage = 10;			// a shot (z)
	public float reloadTime = 1;		// as the game's reload pause
	public float burstPerShot = 0.1f;	// spread gained a shot held, reported as the burst
	public float range = 500;
	public LayerMask layerMask = Physics.DefaultRaycastLayers;
	int ammo, reserve;
	float burst, nextShot;
	bool report = true;

	void Awake()
	{
		Refill();
	}

	void Update()
	{
		if (GameController.PlayerTransform == null || !transform.IsChildOf(GameController.PlayerTransform))
			return;
		if (report)
		{
			report = false;
			Game("SetMaxAmmoCount", new Vector2(clipSize, ammo + reserve));
			Game("UpdateAmmoCount", (float)ammo);
		}
		bool firing = InputManagerFPS.Firing && !InputManagerFPS.IsPlayerDead && GameController.State == GameState.GAME;
		Game("SetPlayerShooting", firing);
		if (!firing)
			burst = 0;
		else if (ammo > 0 && Time.time >= nextShot)
			Shoot();
		Game("SetFPSBurst", burst);
	}

	void Shoot()
	{
		nextShot = Time.time + rate;
		ammo--;
		Game("UpdateAmmoCount", (float)ammo);
		burst = Mathf.Min(burst + burstPerShot, 1);
		Vector3 dir = (transform.forward + Random.insideUnitSphere * burst * 0.02f).normalized;
		RaycastHit hit;
		if (Physics.Raycast(transform.position, dir, out hit, range, layerMask) && (hit.collider.CompareTag("Enemy") || hit.collider.CompareTag("EnemyBody")))
			hit.collider.gameObject.SendMessage("TakeDamage", new ArrayList { hit.point, hit.normal, "enemy", "bullet", dir, damage }, SendMessageOptions.DontRequireReceiver);
		if (ammo == 0)
			Reload(clipSize);
	}

	// Tops the clip up from the reserve, at most `amount`: the game hears the rounds carried. A clip that is full,
	// or that has rounds but nothing left to load, stays as it is; an empty one is reported even with no reserve.
	void Reload(int amount)
	{
		int n = Mathf.Min(amount, clipSize - ammo, reserve);
		if (n == 0 && ammo > 0)
			return;
		Game("ReloadFPSClip", ammo + reserve);
		ammo += n;
		reserve -= n;
		if (n > 0)
			nextShot = Time.time + reloadTime;
	}

	void Refill()
	{
		ammo = clipSize;
		reserve = (clips - 1) * clipSize;
	}

	void Game(string hook, object value)
	{
		GameController.Controller.SendMessage(hook, value);
	}

	void AddRollForce(int amount)
	{
		rollForce += amount;
	}

	void UpdateAimAssist(float distance)
	{
	}

	void UpdateShootingStats(Vector3 clipsRateDamage)
	{
		clips = (int)clipsRateDamage.x;
		rate = clipsRateDamage.y;
		damage = clipsRateDamage.z;
		Refill();
		report = true;
	}

	void SetShake(bool on)
	{
		shake = on;
	}

	void AddForce(Vector3 f)
	{
		force += f;
	}

	void PickedUpClip()
	{
		reserve += clipSize;
		if (ammo == 0)
			Reload(clipSize);
		else
			Game("UpdateMaxAmmoCount", (float)(ammo + reserve));
	}

	void FullReload()
	{
		Refill();
		Game("UpdateMaxAmmoCount", (float)(ammo + reserve));
	}
}
