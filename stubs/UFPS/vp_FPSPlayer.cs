// Stand-in for the UFPS first-person package: player and camera components that keep what the game sends them.
using UnityEngine;

public class vp_FPSPlayer : MonoBehaviour
{
	public static vp_FPSPlayer Instance;

	public EWeapon debugWeapon;
	public float movementSpeed;
	public Vector3 force;
	public int reloadAmount;

	void Awake()
	{
		Instance = this;
	}

	void UpdateMovementSpeed(float speed)
	{
		movementSpeed = speed;
	}

	void AddForce(Vector3 f)
	{
		force += f;
	}

	void Reload(int amount)
	{
		reloadAmount = amount;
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

public class vp_FPSCamera : MonoBehaviour
{
	public float rollForce;
	public float aimAssistDistance;
	public Vector3 shootingStats;
	public bool shake;
	public Vector3 force;
	public int clipsPickedUp;
	public int fullReloads;

	void AddRollForce(int amount)
	{
		rollForce += amount;
	}

	void UpdateAimAssist(float distance)
	{
		aimAssistDistance = distance;
	}

	void UpdateShootingStats(Vector3 clipsRateDamage)
	{
		shootingStats = clipsRateDamage;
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
		clipsPickedUp++;
	}

	void FullReload()
	{
		fullReloads++;
	}
}
