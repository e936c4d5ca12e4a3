/*
 * Fires two projectiles with muzzle flashes at a time, in bursts, while ShootOn keeps being
 * called. Update counts the frames the button is held and fires at most once per shootingRate
 * seconds during the first burstLength frames. It then pauses for pauseLength frames. Releasing
 * the button resets the burst, the spread, the sound and the gun animation.
 */
using UnityEngine;

[System.Serializable]
public class HandGun : MonoBehaviour
{
	public	float		shootingRate = 0.2f;
	public	int			burstLength = 40;
	public	int			pauseLength	= 10;
	public float xAngleLimit = 45;
	public float YAngleLimit = 20;
	public Transform	gunTop, gunNeck, gunBody, bulletPosition, bulletPosition1, MuzzleFlash;
	public	Transform	bulletPrefab;
	
	private	bool		shootButtonDown;
	private	bool		canShoot			= true;
	private	bool		isFiring;
	private	float		nextFire;
	private	bool		iPhone;
	private int burstCounter;
	public TextMesh TextDebug;

	[System.NonSerialized]
	public static float burstSpread;

	private Joystick thumbJoystick;
	private GameObject thumbJoystickObject;
	public void Awake()
	{
	}
	
	public void Update()
	{
		if(shootButtonDown)
		{
			// This counts frames, not shots. With burstLength 40 and pauseLength 10, frames 1 to
			// 39 may fire and frames 40 to 50 pause. At frame 51 the counter returns to 0.
			burstCounter++;
			burstSpread += 0.2f;
			if(burstCounter < burstLength)
			{
				if(canShoot && Time.time > nextFire)
				{
					nextFire = Time.time + shootingRate;
					
					Transform bullet = (Transform)Instantiate(bulletPrefab, bulletPosition.position, bulletPosition.rotation);
					Transform bullet1 = (Transform)Instantiate(bulletPrefab, bulletPosition1.position, bulletPosition.rotation); 
					Instantiate(MuzzleFlash, bulletPosition.position, bulletPosition.rotation);
					Instantiate(MuzzleFlash, bulletPosition1.position, bulletPosition.rotation); 
					if(!isFiring)
					{
						isFiring = true;
						audio.Play ();
						gunBody.animation.Play();
					}
				}
			}
			else
			{
				canShoot = false;
				if(burstCounter > burstLength + pauseLength)
				{
					canShoot = true;
					burstCounter = 0;
				}
			}
		}
		else
		{
			burstCounter = 0;
			burstSpread = 0;
			canShoot = true;

			isFiring = false;
			Gun.burstSpread = 1f;
			audio.Stop();
				
			gunBody.animation.Stop();
			gunBody.animation.Rewind();
		}
		// The flag is consumed every frame, so firing continues only while ShootOn is called each
		// frame.
		shootButtonDown = false;
	}
	
	public void ShootOn() { shootButtonDown = true; }
}
