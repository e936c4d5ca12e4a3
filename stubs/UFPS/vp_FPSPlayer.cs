// Stand-in for the UFPS first-person package: player and camera components that keep what the game sends them.
using UnityEngine;

public class vp_FPSPlayer : MonoBehaviour
{
	public static vp_FPSPlayer Instance;

	public EWeapon debugWeapon;
	public Vector3 force;
	public int reloadAmount;

	void Awake()
	{
		Instance = this;
	}

	void UpdateMovementSpeed(float speed)
	{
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
	}

	void UpdateShootingStats(Vector3 clipsRateDamage)
	{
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
