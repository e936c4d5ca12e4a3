using UnityEngine;

/// <summary>
/// The player's current body for enemies, HUD and camera: the foot player, the boarded vehicle's
/// body or the spawn point. It is not GameController.PlayerTransform, which holds the vehicle's
/// root for DamageVehicle, SetGunType and GarageTrigger.
/// </summary>
public static class PlayerOsiris
{
	public static Transform transform;
	public static bool isShooting;
	public static bool isLockedOn;
	public static Transform lockOnTarget;

	public static bool isShaking;
	public static bool ShakeTimed;
	public static float ShakeEndTime;

	public static void Initialize(Transform t)
	{
		transform = t;
	}

	public static void SetShooting(bool val)
	{
		isShooting = val;
	}

	/// <summary>
	/// An untimed shake runs until SetShaking(false).
	/// </summary>
	public static void SetShaking(bool val)
	{
		isShaking = val;
		ShakeTimed = false;
	}

	public static void SetShaking(float seconds)
	{
		isShaking = true;
		ShakeTimed = true;
		ShakeEndTime = Time.time + seconds;
	}
}
