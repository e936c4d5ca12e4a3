/*
 * Runs a self-driving weapon demo. FixedUpdate alternates between a timed gun window and a
 * two-missile burst, and while a window is open it calls FireMainWeapon or FireSpecial on each
 * physics step. The gun path casts a ray from each active muzzle toward target and reports hits to
 * FXManager. It then shows either a spawned projectile or a line, plus a randomly rolled muzzle
 * flash that FixedUpdate hides shortly afterwards. The missile path spawns a half-scale missile at
 * one of two launch points aimed at targetMoving.
 */
using System;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class Shooting_Garage : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject FXManager;
	public UnityEngine.Transform projectileContainer;
	public bool HasSpecialEquip;
	public bool pivotGun;
	public bool laser;
	public bool Gatling;
	public bool objectProjectile;
	public bool alternating;
	public float hitDistance;
	public UnityEngine.ParticleSystem ShellEmitter;
	public UnityEngine.Transform target;
	public UnityEngine.Transform targetMoving;
	/// <summary>
	/// Needs at least two entries, because FireSpecial picks index 0 or 1 from a rounded random
	/// value.
	/// </summary>
	public UnityEngine.Transform[] MissileTargets;
	public bool CanFireGun;
	public bool CanFireMissile;
	public bool FireMissile;
	public bool FireHomingMissile;
	public float DemoRate;
	public float GunTimeTillNextFire;
	public float MissileTimeTillNextFire;
	public float GunShootingRate;
	public float MissileShootingRate;
	public float burstRate;
	public float burstMin;
	public float burstMax;
	public UnityEngine.Transform Missile;
	public Projectile MissileHeatSeeking;
	public float burstSpread;
	/// <summary>
	/// Gatling spin-up: the timer runs from 0 to BarrelsSpinUpTime, and the barrels reach
	/// BarrelsMaxSpinRate degrees per second at full spin-up.
	/// </summary>
	public float BarrelsSpinUpTime;
	public float BarrelsSpinUpTimer;
	public float BarrelsMaxSpinRate;
	public UnityEngine.Transform[] Barrels;
	public bool Primed;
	public UnityEngine.Transform ShellSound;
	public UnityEngine.Transform BulletSound;
	public bool DemoFiring;
	[UnityEngine.Header("Projectiles")]
	public UnityEngine.Transform Projectile;
	public WeaponChanges GunEffect1;
	public WeaponChanges GunEffect2;
	/// <summary>
	/// Muzzle points, indexed together with BulletLine; muzzle 0 uses MuzzleFlash_Left and any
	/// other muzzle uses MuzzleFlash_Right.
	/// </summary>
	public UnityEngine.Transform[] bulletPosition;
	public UnityEngine.LineRenderer[] BulletLine;
	public UnityEngine.GameObject[] MuzzleFlash_Left;
	public UnityEngine.GameObject[] MuzzleFlash_Right;
	public UnityEngine.GameObject MuzzleLight;
	/// <summary>
	/// When alternating, toggles between 0 and 1 on each shot; otherwise it stays 0.
	/// </summary>
	private int currentBullet;
	private bool muzzleFlashOn;
	private bool normalFire;
	private float MuzzleFlashTime;
	private float GunCanFireNextTime;
	private float MissileCanFireNextTime;
	private float GunNextTime;
	private float MissileNextTime;
	private float NextTimeCheck;
	private float NextTimeAdd;
	private float NextDemo;
	private int MissileCount;
	/// <summary>
	/// Reused for every hit message and cleared before each fill, so receivers should read it at
	/// once rather than keep it.
	/// </summary>
	private ArrayList tempList;

    /// <summary>
    /// Field defaults; values saved on the component in the scene replace them when it loads.
    /// </summary>
    public Shooting_Garage() {
        hitDistance = 500;
        DemoRate = 0.2f;
        GunTimeTillNextFire = 3f;
        MissileTimeTillNextFire = 2f;
        GunShootingRate = 0.2f;
        MissileShootingRate = 0.2f;
        burstRate = 0.2f;
        burstMin = 0.2f;
        burstMax = 1.5f;
        BarrelsSpinUpTime = 1f;
        BarrelsMaxSpinRate = 360;
        NextTimeAdd = 5.5f;
        tempList = new ArrayList();
    }

    /// <summary>
    /// Enabling starts the demo after one DemoRate delay.
    /// </summary>
    public virtual void OnEnable() {
        DemoFiring = true;
        NextDemo = UnityEngine.Time.time+DemoRate;
    }
    
    /// <summary>
    /// Clearing both window flags makes the next enable re-arm a fresh window instead of resuming
    /// an old one.
    /// </summary>
    public virtual void OnDisable() {
        DemoFiring = false;
        CanFireGun = false;
        CanFireMissile = false;
    }
    
    /// <summary>
    /// Expects every array entry to be assigned, since each one is dereferenced.
    /// </summary>
    public virtual void TurnOffMuzzleFlashes() {
        int leftIndex = 0;
        int leftCount = MuzzleFlash_Left.Length;
        while (leftCount > leftIndex) {
            MuzzleFlash_Left[leftIndex].SetActive(false);
            leftIndex++;
        }
        int rightIndex = 0;
        int rightCount = MuzzleFlash_Right.Length;
        while (rightCount > rightIndex) {
            MuzzleFlash_Right[rightIndex].SetActive(false);
            rightIndex++;
        }
        int lineIndex = 0;
        int lineCount = BulletLine.Length;
        while (lineCount > lineIndex) {
            BulletLine[lineIndex].enabled = false;
            lineIndex++;
        }
    }
    
    public virtual void FixedUpdate() {
        if (!DemoFiring) {
            return;
        }
        // A new window is armed only when neither is open. With HasSpecialEquip, normalFire starts
        // false, so missiles go first and gun and missiles then alternate. Without it, only gun
        // windows occur.
        if (DemoFiring && !(CanFireGun) && !(CanFireMissile)) {
            int phase;
            if (HasSpecialEquip) {
                if (normalFire) {
                    phase = 0;
                } else {
                    phase = 1;
                }
            } else {
                phase = 0;
            }
            switch (phase) {
            case 0:
                CanFireGun = true;
                normalFire = false;
                // Adding DemoRate covers the wait before NextDemo. With the defaults, a window
                // armed at t=10 fires from just after 10.2 until 13.2.
                GunCanFireNextTime = UnityEngine.Time.time+GunTimeTillNextFire+DemoRate;
                break;
            default:
                CanFireMissile = true;
                normalFire = true;
                MissileCanFireNextTime = UnityEngine.Time.time+MissileTimeTillNextFire+DemoRate;
                MissileCount = 0;
                break;
            }
        }
        // FireMainWeapon is called on every step in the window, and its own GunNextTime check
        // decides which calls actually shoot.
        if (CanFireGun && !(NextDemo>=UnityEngine.Time.time)) {
            FireMainWeapon();
            if (!(UnityEngine.Time.time<=GunCanFireNextTime) && DemoFiring) {
                CanFireGun = false;
                NextDemo = UnityEngine.Time.time+DemoRate;
            }
        }
        if (CanFireMissile && !(NextDemo>=UnityEngine.Time.time)) {
            FireSpecial();
            // The burst ends after two missiles have spawned, and the next window starts one
            // DemoRate later.
            if (MissileCount>=2 && DemoFiring) {
                CanFireMissile = false;
                NextDemo = UnityEngine.Time.time+DemoRate;
            }
        }
        // Hides flashes and lines about 0.04 s after the last shot.
        if (!(UnityEngine.Time.time<=MuzzleFlashTime) && muzzleFlashOn) {
            muzzleFlashOn = false;
            TurnOffMuzzleFlashes();
        }
    }
    
    public virtual void FireMainWeapon() {
        if (Gatling) {
            // Spin-up grows by one step per call. For example, a timer of 0.5 of 1, a max of 360
            // and a step of 0.02 turn the barrels 3.6 degrees, which is then converted to radians
            // for RotateAroundLocal.
            BarrelsSpinUpTimer = UnityEngine.Mathf.Clamp(BarrelsSpinUpTimer+UnityEngine.Time.deltaTime, 0, BarrelsSpinUpTime);
            float rotation = BarrelsSpinUpTimer/BarrelsSpinUpTime*BarrelsMaxSpinRate*UnityEngine.Time.deltaTime;
            int barrelIndex = 0;
            int barrelCount = Barrels.Length;
            while (barrelCount > barrelIndex) {
                Barrels[barrelIndex].RotateAroundLocal(UnityEngine.Vector3.up, rotation*UnityEngine.Mathf.Deg2Rad);
                barrelIndex++;
            }
        }
        // Until the timer reaches BarrelsSpinUpTime, the barrels only spin and no shot is fired.
        if (Gatling && !(Primed)) {
            if (!(BarrelsSpinUpTimer<BarrelsSpinUpTime)) {
                Primed = true;
            } else {
                return;
            }
        }
        // Shots are at least GunShootingRate apart; the calls in between take the else branch.
        if (UnityEngine.Time.time>GunNextTime) {
            GunNextTime = UnityEngine.Time.time+GunShootingRate;
            TurnOffMuzzleFlashes();
            // Spread grows by burstRate per shot within [burstMin, burstMax]. With the defaults, a
            // shot after a reset gives 0.2 + 0.2 = 0.4.
            burstSpread += burstRate;
            burstSpread = UnityEngine.Mathf.Clamp(burstSpread, burstMin, burstMax);
            UnityEngine.Vector3 offset = UnityEngine.Random.onUnitSphere*burstSpread*0.01f;
            int currentLength;
            // Alternating fires a single muzzle, either 0 or 1, per shot. Otherwise every muzzle
            // from 0 up fires together.
            if (alternating) {
                currentBullet += 1;
                if (currentBullet>1) {
                    currentBullet = 0;
                }
                currentLength = currentBullet+1;
            } else {
                currentBullet = 0;
                currentLength = bulletPosition.Length;
            }
            UnityEngine.Object.Instantiate(BulletSound, bulletPosition[currentBullet].position, UnityEngine.Quaternion.identity);
            // A muzzle whose ray hits nothing keeps the distance from earlier in this shot, which
            // is 0 for the first muzzle, so its line ends at the muzzle.
            float distance = 0f;
            int muzzle = default(int);
            int index = currentBullet;
            while (currentLength > index) {
                muzzle = index;
                UnityEngine.Vector3 aim_to = target.position-bulletPosition[muzzle].position;
                float hitLength = aim_to.magnitude;
                UnityEngine.Vector3 hitDir = aim_to/hitLength;
                UnityEngine.RaycastHit raycastHit = new UnityEngine.RaycastHit();
                // The ray follows the direction to target but is capped at 2000 units; hitDistance
                // is not used here.
                if (UnityEngine.Physics.Raycast(bulletPosition[muzzle].position, hitDir, out raycastHit, 2000f)) {
                    UnityEngine.Vector3 point = raycastHit.point;
                    UnityEngine.Vector3 normal = raycastHit.normal;
                    distance = raycastHit.distance;
                    tempList.Clear();
                    tempList.Add(point);
                    tempList.Add(normal);
                    // DontRequireReceiver lets FXManager have no MetalHit handler without raising
                    // an error.
                    FXManager.SendMessage("MetalHit", tempList, UnityEngine.SendMessageOptions.DontRequireReceiver);
                    UnityEngine.Debug.DrawRay(bulletPosition[muzzle].position, hitDir*distance, UnityEngine.Color.blue);
                }
                if (!(laser)) {
                    ShellEmitter.Emit(1);
                }
                if (!(laser)) {
                    UnityEngine.Object.Instantiate(ShellSound, bulletPosition[muzzle].position, UnityEngine.Quaternion.identity);
                }
                // Either a moving projectile parented under projectileContainer, or an instant
                // line from the muzzle to the hit point.
                if (objectProjectile) {
                    UnityEngine.Transform bullet = UnityEngine.Object.Instantiate(Projectile, bulletPosition[muzzle].position, UnityEngine.Quaternion.identity) as UnityEngine.Transform;
                    bullet.GetComponent<EffectSettings>().MoveVector = hitDir;
                    bullet.transform.parent = projectileContainer;
                } else {
                    BulletLine[muzzle].enabled = true;
                    BulletLine[muzzle].SetPosition(0, bulletPosition[muzzle].position);
                    BulletLine[muzzle].SetPosition(1, bulletPosition[muzzle].position+(hitDir*distance));
                }
                // Picks one flash variant at random and gives it a random roll around z so
                // repeated flashes look different.
                if (muzzle==0) {
                    int i = UnityEngine.Random.Range(0, MuzzleFlash_Left.Length);
                    MuzzleFlash_Left[i].SetActive(true);
                    int roll = UnityEngine.Random.Range(0, 360);
                    UnityEngine.Vector3 rota = MuzzleFlash_Left[i].transform.localEulerAngles;
                    rota.z = roll;
                    MuzzleFlash_Left[i].transform.localEulerAngles = rota;
                } else {
                    int i = UnityEngine.Random.Range(0, MuzzleFlash_Right.Length);
                    MuzzleFlash_Right[i].SetActive(true);
                    int roll = UnityEngine.Random.Range(0, 360);
                    UnityEngine.Vector3 rota = MuzzleFlash_Right[i].transform.localEulerAngles;
                    rota.z = roll;
                    MuzzleFlash_Right[i].transform.localEulerAngles = rota;
                }
                index++;
            }
            MuzzleFlashTime = UnityEngine.Time.time+0.04f;
            muzzleFlashOn = true;
        } else {
            // This undoes the spin-up step added at the top of the call, so the timer holds
            // between shots; clearing Primed makes the next call check it again.
            if (Gatling) {
                BarrelsSpinUpTimer = UnityEngine.Mathf.Clamp(BarrelsSpinUpTimer-UnityEngine.Time.deltaTime, 0, BarrelsSpinUpTime);
                Primed = false;
            }
            burstSpread = burstMin;
        }
    }
    
    /// <summary>
    /// Throttled by MissileShootingRate. The homing missile wins when both flags are set, and if
    /// neither is set nothing spawns and MissileCount does not change.
    /// </summary>
    public virtual void FireSpecial() {
        if (UnityEngine.Time.time>MissileNextTime) {
            MissileNextTime = UnityEngine.Time.time+MissileShootingRate;
            if (FireHomingMissile) {
                float pick = UnityEngine.Random.value;
                // Math.Round of a value in [0,1] yields 0 or 1. The same pick chooses both
                // position and rotation, so a missile takes the pose of one launch point.
                Projectile missileH = UnityEngine.Object.Instantiate(MissileHeatSeeking, MissileTargets[(int)UnityEngine.Mathf.Round(pick)].position, MissileTargets[(int)UnityEngine.Mathf.Round(pick)].rotation) as Projectile;
                missileH.transform.localScale = missileH.transform.localScale*0.5f;
                // The homing missile follows the targetMoving transform, while the plain missile
                // gets only its position at launch.
                missileH.SetTargetEnemy(targetMoving);
                MissileCount++;
            } else if (FireMissile) {
                float pick = UnityEngine.Random.value;
                UnityEngine.Transform missile = UnityEngine.Object.Instantiate(Missile, MissileTargets[(int)UnityEngine.Mathf.Round(pick)].position, MissileTargets[(int)UnityEngine.Mathf.Round(pick)].rotation) as UnityEngine.Transform;
                missile.GetComponent<Projectile>().SetTargetDestination(targetMoving.position);
                missile.localScale = missile.localScale*0.5f;
                MissileCount++;
            }
        }
    }
    
}
