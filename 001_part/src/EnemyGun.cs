/*
 * Spawns a bullet at most once per shootingRate seconds between ShootOn and ShootOff calls,
 * starting the attached audio on the first shot and stopping it afterwards.
 */
using UnityEngine;

[System.Serializable]
public class EnemyGun : MonoBehaviour {

	public float shootingRate = 0.3F;
	bool shootButtonDown;
	public Transform explosion;
	public Transform bulletPrefab;
	bool canShoot = true;
	float nextFire;
	
	public void Update () {
		if(shootButtonDown) {
			if(Time.time > nextFire) {
				nextFire = Time.time + (shootingRate);
				Instantiate(bulletPrefab, transform.position, transform.rotation);
				// canShoot keeps audio from restarting on every shot.
				if(canShoot) {
					canShoot = false;
					audio.Play();
				}
			}
		} else {
			canShoot = true;
			audio.Stop();
		}
	}
	
	public void ShootOn() {
		shootButtonDown = true;
	}
	
	public void ShootOff() {
		shootButtonDown = false;
	}
}
