/**
 * CONTROLS THE ACTIONS OF THE VEHICLE
 * THIS SCRIPT IS ON THE OUTER VEHICLE TRANSFORM - THE ONE WITH ALL THE TAGGED TRIGGER COLLIDERS
 */

using UnityEngine;
using System;

[Serializable]
public class VehicleController : MonoBehaviour {
    //	VEHICLE
    public VehicleState type;
    public GameObject jv;

    public Hovercraft HoverControl;
	public CarControl CarController;
    public CarVisuals CarVisualController;
    public GameObject SoundController;
    public AudioSourcePlayer StoreVehicleAudio;

    public GameObject CameraObject;
    public Camera VehicleCamera;

    public Gun GunScript;
    public InsideDropship InsideDropshipTrigger;
    public Transform ExitTransform;
    public GameObject LockinPoint;

    public GameObject Harness;
    public Collider HarnessTrigger;
    public int DropshipSlotID;

    public bool InDropShip = false;
    public bool Harnessed = false;
    public bool operational = false;
	[NonSerialized]
	public static bool VehicleStarted = false;
    bool fireOn;

    	
	[Header("Damage")]
	public ParticleSystem[] DamageParticles;
	public GameObject VehicleObject;
	public Transform Explosion;
	public Transform fire;
	public ParticleSystem[] ExhaustParticles;
	public AudioSourcePlayer explosionSound;

	[Header("Inventory")]
	public Vector2 Ammo;
	public Transform[] MissileLaunchPoints;
	public Transform Missile;
	public Projectile MissileHeatSeeking;
	public Vector2 Fuel;
	public Vector2 Armour;
	public Transform VehicleTransform;

	public bool canUseMissile = false;
	public bool canUseHeatSeekingMissile =false;
	
	void Awake () {
		
	}

	public void InitializeVehicleStats() {
		EVehicle e = new EVehicle();
		fireOn = false;

		// If the dropship was not used to summon the vehicle
		if (GUIControllerGarage.VehicleEquipped == EVehicle.NONE) {
			// Store the vehicle related details as initially placed in the scene
			e = GameController.Me.vehicleSelected;

            Vehicle v = null;
            string vehicleid = GUIControllerGarage.GetVehicleID(e);
		    v = BaseGlobals.GetVehicleInfo(vehicleid);
            // The cast returns null if the info is not a Fighter, and the reads below would then
            // throw.
            Fighter fighter = v as Fighter;

            // The y-value holds the initial amount
			Ammo.y = fighter.weaponLevel[0];
            // Only index 0 of each level array is read, so the starting values come from the first
            // level.
            Fuel.y = fighter.fuelLevel[0];
            Armour.y = fighter.armorLevel[0];

		}
		else {
			// Else if the dropship was used, the set vehicle stats based from what was equipped and leftover
			Ammo.y = GUIControllerGarage.EquippedVehicleAmmo;
			Fuel.y = GUIControllerGarage.EquippedVehicleFuel;
			Armour.y = GUIControllerGarage.EquippedVehicleArmor;
		}

		// Vectors pair current (x) with maximum (y); starting at y means a fresh vehicle is always
		// full, and repairs clamp x back into 0..y.
		Ammo.x = Ammo.y;	// NOTE: At this point, the Ammo.y is the initial amount, Ammo.x is the CURRENT amount
		Fuel.x = Fuel.y;
		Armour.x = Armour.y;
	}

	// Use this for initialization
	public void Start () {
		InitializeVehicleStats();

		//	GET TRANSFORM REFERENCES
		for(int i = 0; i < transform.childCount; i++) {
			// Only the first direct child tagged Player is used; deeper children are not searched,
			// and with none found VehicleTransform keeps its Inspector value.
			if(transform.GetChild(i).CompareTag("Player")) {
				VehicleTransform = transform.GetChild(i);
				break;
			}
		}
		
		// Only element 0 is checked for null, so an empty array throws here and a null later in
		// the array throws inside the loop.
		if(DamageParticles[0] != null) {
			for(int i=0; i<DamageParticles.Length; i++) DamageParticles[i].Stop();
		}

		// MESSENGER
		// Register here so that only the relevant (vehicle scripts will receive the Messages)
		Messenger.use.Listen ("vehicle", this);
	}

	//________________________________________________________________________________
	//	Set Vehicle Activation Transitions
	//________________________________________________________________________________
    // BORADING AND EXITING
    public void _BoardVehicle(MessageBoardVehicle msg) {
        // Every listening vehicle gets this message; the one whose transform matches boards, and
        // all others shut down, so at most one stays active.
        if(msg.trans == transform) {
            ActivateVehicle();
            GameController.VehicleTransform = VehicleObject.transform;
            GameController.CurrentGameCamera = VehicleCamera;

			// NOTE: BULGY WAY
			// Before the Vehicle Starts, manage the VehicleStarted variable externally with the sound script
			// else, just start the Vehicle
            if(SoundController) {
                // The sound script is expected to set VehicleStarted once ignition ends;
                // VehicleStarted is static, so it is shared by every vehicle.
                VehicleStarted = false;
                SoundController.SendMessage("StartIgnition", true);
            }
            else VehicleStarted = true;
        }
        else {
            DeactivateVehicle();
            if(SoundController) SoundController.SendMessage("StartIgnition", false);
        }        
    }

    public void _ExitVehicle(MessageExitVehicle msg) {
        DeactivateVehicle();
        if(SoundController) SoundController.SendMessage("StartIgnition", false);
        // The vehicle that was left has its live values already: GameController.OnFoot copies them
        // back before it restores the foot gauges, and this message arrives later.
    }
	
	//________________________________________________________________________________
	//	External
	//________________________________________________________________________________
	public void ActivateVehicle() {
		switch(type) {
		case VehicleState.HOVER:	
			HoverControl.isBoarded = true; 
			HoverControl.ActivateVehicle();
			SetGunType("bullet");
			break;
		case VehicleState.GAV:		
			jv.SetActive(true);
			SetGunType("bullet");
			break;
		case VehicleState.TANK:		
			jv.SetActive(true);
			SetGunType("missile");
			break;
		}

        // Push this vehicle's current and maximum stats to GameController so the HUD and gun read
        // the boarded vehicle.
        CameraObject.SetActive(true);
		GameController.VehicleExit = ExitTransform;
		GunScript.enabled = true;

		// Update GameController values here
		GameController.PlayerAmmo = Ammo.x;
		GameController.PlayerFuel = Fuel.x;
		GameController.PlayerFuelMax = Fuel.y;
		GameController.PlayerArmor = Armour.x;
		GameController.PlayerArmorMax = Armour.y;

        // Player's Osiris script - for test purposes only
        PlayerOsiris.Initialize(VehicleTransform);
        operational= true;
	}

	public void DeactivateVehicle() {
		switch(type) {
		case VehicleState.HOVER:	
			HoverControl.isBoarded = false; 
			HoverControl.DeactivateVehicle();
			break;
		case VehicleState.GAV:		jv.SetActive(false);		break;
		case VehicleState.TANK:		jv.SetActive(false);		break;
		}
	}

	/// <summary>
	/// Repeats ActivateVehicle's per-type setup and stat push, but leaves the camera, gun script
	/// and exit point as they are.
	/// </summary>
	public void ReFueled() {
		switch(type) {
		case VehicleState.HOVER:	
			HoverControl.isBoarded = true; 
			HoverControl.ActivateVehicle();
			SetGunType("bullet");
			break;
		case VehicleState.GAV:		
			jv.SetActive(true);
			SetGunType("bullet");
			break;
		case VehicleState.TANK:		
			jv.SetActive(true);
			SetGunType("missile");
			break;
		}

		// Update GameController values here
		GameController.PlayerAmmo = Ammo.x;
		GameController.PlayerFuel = Fuel.x;
		GameController.PlayerFuelMax = Fuel.y;
		GameController.PlayerArmor = Armour.x;
		GameController.PlayerArmorMax = Armour.y;
		operational = true;
	}
	
	public void ActivateFromDropship() {
		// Activate the desired vehicle model
		switch(type) {
		case VehicleState.HOVER:
			HoverControl.enabled = true;
			// Hover vehicles stay up without gravity; unlike the GAV, velocity is cleared on the
			// way out so the vehicle does not keep a speed from before docking.
			VehicleObject.rigidbody.useGravity = false;
			VehicleObject.rigidbody.isKinematic = false;
			VehicleObject.rigidbody.velocity = Vector3.zero;
			HoverControl.isBoarded = false;
			if(ExhaustParticles[0] != null) {
				for(int i=0; i<ExhaustParticles.Length; i++) ExhaustParticles[i].Play();
			}
			break;
		case VehicleState.GAV:		
			jv.SetActive(false);
			CarController.enabled = true;
			CarVisualController.enabled = true;
			VehicleObject.rigidbody.useGravity = true;
			VehicleObject.rigidbody.isKinematic = false;
			VehicleObject.rigidbody.velocity = Vector3.zero;
			if(ExhaustParticles[0] != null) {
				for(int i=0; i<ExhaustParticles.Length; i++) ExhaustParticles[i].Play();
			}
			break;
		case VehicleState.TANK:		
			jv.SetActive(false);
			break;
		}

		HarnessTrigger.enabled = true;
		ActivateVehicle();
		// The harness trigger is enabled again so the vehicle can be docked later, but it starts
		// un-harnessed.
		Harnessed = false;
	}

	public void StoreVehicleInDropship(bool playDockSound) {
		// Deactivate the Vehicle Controller Model
		switch(type) {
		case VehicleState.HOVER:	
			HoverControl.enabled = false;
			VehicleObject.rigidbody.useGravity = false;
			VehicleObject.rigidbody.velocity = Vector3.zero;
			// Velocity is cleared before going kinematic, so no motion is carried over when the
			// vehicle is moved to the lock-in point below.
			VehicleObject.rigidbody.isKinematic = true;
			if(ExhaustParticles[0] != null) {
				for(int i=0; i<ExhaustParticles.Length; i++) ExhaustParticles[i].Stop();
			}
			break;
		case VehicleState.GAV:		
			jv.SetActive(false);
			CarController.enabled = false;
			CarVisualController.enabled = false;
			VehicleObject.rigidbody.useGravity = false;
			VehicleObject.rigidbody.velocity = Vector3.zero;
			VehicleObject.rigidbody.isKinematic = true;
			if(ExhaustParticles[0] != null) {
				for(int i=0; i<ExhaustParticles.Length; i++) ExhaustParticles[i].Stop();
			}
			break;
		case VehicleState.TANK:		
			jv.SetActive(false);
			break;
		}

		// Play Sound and Turn Off Vehicle Controller
		if(playDockSound && StoreVehicleAudio) StoreVehicleAudio.Play();
        CameraObject.SetActive(false); GunScript.TurnOffGun(); GunScript.enabled = false;
        // Snaps to the lock-in point; the rigidbody is kinematic by now for hover and GAV, so
        // physics does not pull it away.
        VehicleObject.transform.position = LockinPoint.transform.position; VehicleObject.transform.rotation = LockinPoint.transform.rotation;
        HarnessTrigger.enabled = false; Harnessed = false;
	}

	//________________________________________________________________________________
	//	Damage
	//________________________________________________________________________________
	public void DamageVehicle() {
		// Only one fire effect is created per vehicle, since fireOn is reset only in
		// InitializeVehicleStats.
		if(fireOn) return;

		fireOn = true;

		// Random spot within 5 units sideways, kept at the vehicle's height so it does not spawn
		// under the ground or in the air.
		Vector3 pos = VehicleTransform.position + UnityEngine.Random.insideUnitSphere * 5;
		pos.y = VehicleTransform.position.y;
		Transform fireTrans = (Transform)Instantiate(fire, pos, Quaternion.identity);
		fireTrans.parent = VehicleTransform;
	}
	
	public void FireMissile() {
		if(!canUseMissile) {
			print("CANT USE MISSILE");
			return;
		}
		print("fire");
		// Rounding a 0..1 value gives index 0 or 1, so at least two launch points are needed.
		float roll = UnityEngine.Random.value;
		Instantiate(Missile, MissileLaunchPoints[(int)Mathf.Round(roll)].position, MissileLaunchPoints[(int)Mathf.Round(roll)].rotation);
	}

	public void FireHeatMissile(){
		if(!canUseHeatSeekingMissile) {
			print("CANT USE SEEK MISSILE");
			return;
		}
		
		float roll = UnityEngine.Random.value;
		Projectile missile;
		missile = Instantiate(MissileHeatSeeking, MissileLaunchPoints[(int)Mathf.Round(roll)].position, MissileLaunchPoints[(int)Mathf.Round(roll)].rotation) as Projectile;
		
		//Targeting
		RaycastHit hit = new RaycastHit();
		// Aims through the centre of the main camera's view; if the ray hits nothing within 5000
		// units the missile gets no target.
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f,0));
		if (Physics.Raycast(ray.origin, ray.direction, out hit, 5000, missile.layerMask)){
			if(hit.collider.tag == "Enemy"){
				missile.SetTargetEnemy(hit.transform);
			}
			else{
				missile.SetTargetDestination(hit.point);
			}
		}
	}

	public void OutOfGas() {
		print("OutOfGas: "+type);
		// Running out of fuel goes through the same shutdown path, but with no explosion effect or
		// sound.
		ExplodeVehicle(false);
	}
	
	public void ExplodeVehicle(bool explode) {
		operational = false;
		if(explode) {
			explosionSound.Play();

			// If the vehicle exploded, do a raycast and get to the explosion transform the angle of the terrain
			RaycastHit hit = new RaycastHit();
			Vector3 explodePos = transform.position;
			Quaternion angle = Quaternion.identity;

			// Cast a Ray below
			if(Physics.Raycast(explodePos, -Vector3.up, out hit, Mathf.Infinity)) {
				// Matches the explosion's up to the ground below; if nothing is below, it stays
				// unrotated.
				angle = Quaternion.FromToRotation(Vector3.up, hit.normal);
			}

			Instantiate(Explosion, VehicleTransform.position, angle);
		}

		switch(type) {
		case VehicleState.HOVER:
			HoverControl.enabled = false;
			// Full friction lets the unpowered hovercraft settle instead of sliding; ApplyRepair
			// sets it back to 0.
			VehicleObject.collider.material.dynamicFriction = 1; VehicleObject.collider.material.staticFriction = 1;
			VehicleObject.rigidbody.useGravity = true;
			HoverControl.DeactivateVehicle();
			if(ExhaustParticles[0] != null) {
				for(int i=0; i<ExhaustParticles.Length; i++) ExhaustParticles[i].Stop();
			}
			break;
		}
	}
	
	//________________________________________________________________________________
	//	Repair
	//________________________________________________________________________________
	public void UpdateInventory() {
		Ammo.x = GameController.PlayerAmmo;
		Fuel.x = GameController.PlayerFuel;
		Armour.x = GameController.PlayerArmor;
	}

	public void ApplyRepair(int amount) {
		print(Armour);
		print(Fuel);
		// Repair adds 30% of max armour and 25% of max fuel, capped at max; for example armour
		// 20/100 becomes 50/100. The amount argument is not used.
		Armour.x = Mathf.Clamp(Armour.x + Armour.y	*0.30f, 0, Armour.y);
		Fuel.x = Mathf.Clamp(Fuel.x + Fuel.y	*0.25f, 0, Fuel.y);
		print(Armour);
		print(Fuel);

		if(DamageParticles[0] != null) {
			for(int i=0; i<DamageParticles.Length; i++) DamageParticles[i].Stop();
		}

		switch(type) {
		case VehicleState.HOVER: 
			VehicleObject.rigidbody.useGravity = false;
			if(ExhaustParticles[0] != null) {
				for(int i=0; i<ExhaustParticles.Length; i++) ExhaustParticles[i].Play();
			}
			VehicleObject.collider.material.dynamicFriction = 0; VehicleObject.collider.material.staticFriction = 0;
			HoverControl.enabled = true;
			break;
		case VehicleState.GAV:
			jv.SetActive(true);	
			break;
		case VehicleState.TANK:	
			jv.SetActive(true);
			break;
		}
		operational = true;
	}
	
	//________________________________________________________________________________
	//	Trigger Collision Events
	//________________________________________________________________________________
	public void EnterVehicleTrigger() {
		// A negative dot product of the car's up with world up means it is upside down, so it is
		// flipped instead of boarded.
		if(type == VehicleState.GAV && !(Vector3.Dot(CarController.transform.up, Vector3.up) >= 0) ) {
			GameController.Me.SendMessage("FlipVehicleTrigger", CarController.transform);
		}
		else if(Armour.x > 0 && Fuel.x > 0) {
			GameController.Me.SendMessage("EnterVehicleTrigger", type);
			GameController.NewVehicle = transform;
		}
		else{
			//send to mission briefing for repair/re-arming
			new MessageBuildLocation(this.gameObject.name,VehicleObject.transform.position,BuildType.REPAIR);
			GameController.Me.SendMessage("RepairVehicleTrigger", this.gameObject);
		}
	}

	public void EnterVehicleFromDropship() {
		GameController.Me.SendMessage("EnterVehicleTrigger", type);
		GameController.NewVehicle = transform;
	}

	public void ActivateDropshipTrigger() {
	}

	public void VehicleHitDropshipTrigger() {
		StoreVehicleInDropship(true);
		GameController.Me.OnFoot();
	}

	public void ExitVehicleTrigger() {
		GameController.Me.SendMessage("VehicleTriggerExit");
        GameController.NewVehicle = null;
	}

	public void SetGunType(string type) {
        GunScript.ActivateGunType(type);
	}

	public void OnDestroy()
	{
		// Update the Vehicle stats
		// NOTE: Can point out that a Vehicle with 0 Ammo, Fuel and Armor is destroyed using the getTotalValue.
		// NOTE :This call will then update the ammo, fuel and armor to 0 while saving the destruction status of the Vehicle (instead of destroying the original one)
		// REMINDER: The script is called on the destroyed outer VehicleController Object (the one that has the trigger collider tags), not the prefab itself

        if (GameController.VehiclesLoaded)
        {
            string vehicleType = null;
            // Any other type leaves vehicleType null.
            switch (type)
            {
                case VehicleState.HOVER:     vehicleType = "Hovercraft"; break;
                case VehicleState.GAV:       vehicleType = "GAV"; break;
                case VehicleState.TANK:      vehicleType = "Tank"; break;
            }

            // The second argument is true when the vehicle is outside the dropship; stats are cast
            // to int, so fractions are dropped.
            BaseGlobals.AddReturningVehicleStats(vehicleType, !InsideDropshipTrigger.inDropship, (int)Ammo.x, (int)Armour.x, (int)Fuel.x);
        }
	}
}
