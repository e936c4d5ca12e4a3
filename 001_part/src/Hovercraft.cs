/*
 * Drives a hovering physics vehicle. Every physics step it pushes up at each hover point, in
 * proportion to how far that point sits below the float height. Once the craft is boarded, fuelled
 * and its ignition has finished, it turns stick, mouse and aim-assist input into thrust, yaw, tail
 * tilt, animation poses and engine sound. Start caches the parent's VehicleController and the four
 * animation states, whose normalizedTime FixedUpdate then sets by hand. StartIgnition schedules
 * StartVehicle, which sets the flag that FixedUpdate waits for, and running out of fuel calls
 * DeactivateVehicle.
 */
using UnityEngine;

[System.Serializable]
public class Hovercraft : MonoBehaviour
{
	public float floatHeight;
	public float bounceDamp = 0.2f;
	public float undulationOffset = 0.5f;
	public float undulationSpeed = 2;
	public float TakeOffRate = 10;
	public float GravityAmount = 50;
	public LayerMask hoverMask;
	public LayerMask dustMask;
	/// <summary>
	/// These are the ray origins for Hover. FlipCheck pushes at the third entry, so the array needs
	/// at least three.
	/// </summary>
	public Transform[] hoverPoint;
	public Transform[] dustPoint;
	public Transform centerOfMass;
	public ParticleSystem[] dustParticle;
	public ParticleSystem[] ExhaustParticle;
	
	public float ExhaustStartRate = 0.25f;
	public float ExhaustRateMin = 5.0f;
	public float ExhaustRateMax = 20.0f;
	public Transform[] TailObject;
	public GameObject AnimObject;
	public GameObject[] LensFlares;

	public float turnSpeed = 2;
	public float forwardSpeed = 1500;
	public float sideSpeed = 300;
	public float fuelConsumptionRate = 0.003f;
	public float fuelConsumptionAmount = 0.003f;
	float nextFuelUsage = 0;

	VehicleController VehiceControl;
	float newFloatHeight;
	Vector3 Gravity = -Vector3.up;
	Vector3 groundPos;
	float currentSpeed;
	float nextUpdate;
	AnimationState finsOpenLeft;
	AnimationState finsOpenRight;
	AnimationState engineOpenLeft;
	AnimationState engineOpenRight;
	float smoothMouseSpeed;


	public bool isBoarded = false;
	bool m_ignitionStarted = false;
	public AudioSourcePlayer EngineStartAudio;
	public AudioSourcePlayer EngineAudio;
	public float minPitch = 1f;
	public float maxPitch = 5f;
	public float minVolume = 0.5f;
	public float maxVolume = 1f;

	/// <summary>
	/// FixedUpdate skips FlipCheck until this time. FlipCheck moves it one second ahead only when
	/// the craft is upright.
	/// </summary>
	float m_NextCast = 0;
	float flipForce = 500;

	// AAL
	public LayerMask AimAssistLayerMask;
	bool m_AimAssist;
	float m_AimAssistDistance = 300;
	Transform m_LockOnTarget;
	bool isActive;
	Transform currentLockOnTarget;
	float aimModifier = 0.1f;
	float nextHeatSend;

	public virtual void Start ()
	{
		PlayerStats p = MissionGlobals.GetPlayerInfo(GUIControllerGarage.GetWeaponID(GUIControllerGarage.WeaponEquipped));

		PlayerOsiris.transform = transform;

		m_NextCast = 0;
		newFloatHeight = floatHeight;
		rigidbody.centerOfMass = centerOfMass.localPosition;
		VehiceControl = (VehicleController) transform.parent.gameObject.GetComponent("VehicleController");
		ExhaustParticle[0].startSize = ExhaustRateMin;
		ExhaustParticle[1].startSize = ExhaustRateMin;
		ExhaustParticle[0].Play();
		ExhaustParticle[1].Play();
		dustParticle[0].Stop();
		dustParticle[1].Stop();
		finsOpenLeft = AnimObject.animation["FinsOpenLeft"];
		finsOpenRight = AnimObject.animation["FinsOpenRight"];
		engineOpenLeft = AnimObject.animation["EngineOpenLeft"];
		engineOpenRight = AnimObject.animation["EngineOpenRight"];
		// The four states play on layer 5 with PingPong wrap and full weight. FixedUpdate poses
		// fins and engines by writing their normalizedTime directly.
		finsOpenLeft.layer = 5;
		finsOpenRight.layer = 5;
		engineOpenLeft.layer = 5;
		engineOpenRight.layer = 5;
		finsOpenLeft.blendMode = AnimationBlendMode.Blend;
		finsOpenRight.blendMode = AnimationBlendMode.Blend;
		engineOpenLeft.blendMode = AnimationBlendMode.Blend;
		engineOpenRight.blendMode = AnimationBlendMode.Blend;
		finsOpenLeft.wrapMode = WrapMode.PingPong;
		finsOpenRight.wrapMode = WrapMode.PingPong;
		engineOpenLeft.wrapMode = WrapMode.PingPong;
		engineOpenRight.wrapMode = WrapMode.PingPong;
		finsOpenLeft.enabled = true;
		finsOpenRight.enabled = true;
		engineOpenLeft.enabled = true;
		engineOpenRight.enabled = true;
		finsOpenLeft.weight = 1;
		finsOpenRight.weight = 1;
		engineOpenLeft.weight = 1;
		engineOpenRight.weight = 1;
		dustParticle[0].startColor = FXManager.LevelSurfaceColor;
		dustParticle[1].startColor = FXManager.LevelSurfaceColor;
	}

	public virtual void StartIgnition(bool val)
	{
		if(val)
		{
			EngineStartAudio.Play();
			// StartVehicle runs 1.5 seconds later, after the start sound, and FixedUpdate ignores
			// input until then.
			Invoke("StartVehicle", 1.5f);
		}
		else
		{
			m_ignitionStarted = false;
			// With no name, CancelInvoke cancels every pending Invoke on this component, including
			// a StartVehicle that has not run yet.
			CancelInvoke();
			TurnOffSounds();
		}
	}

	public virtual void StartVehicle()
	{
		m_ignitionStarted = true;
		VehicleController.VehicleStarted = true;
	}

	public virtual void TurnOffSounds()
	{
		if(EngineStartAudio && EngineStartAudio.isPlaying)
			EngineStartAudio.Stop();
		if(EngineAudio && EngineAudio.isPlaying)
			iTween.AudioTo(EngineAudio.gameObject, iTween.Hash("volume", 0.2f, "pitch", 0.2f, "time", 0.6f, "oncomplete", "TurnOffEngineAudio", "oncompletetarget", gameObject));
	}

	public virtual void TurnOffEngineAudio()
	{
		EngineAudio.Stop();
	}

	public virtual void FixedUpdate()
	{
		// Sets the neutral pose every step: fins half open and engines closed. Any early return
		// below leaves the craft in this pose.
		finsOpenLeft.normalizedTime =  0.5f;
		finsOpenRight.normalizedTime = 0.5f;
		engineOpenLeft.normalizedTime = 0;
		engineOpenRight.normalizedTime = 0;

		// While the craft is upside down, FlipCheck leaves m_NextCast unchanged, so the check runs
		// every step until the craft rights itself.
		if(Time.time > m_NextCast)
			FlipCheck();

		// Hover runs before the fuel and boarding checks, so an empty or unboarded craft still
		// floats.
		Hover();
		if( VehiceControl.Fuel.x <= 0 )
		{
			if(VehiceControl.operational)
			{
				VehiceControl.OutOfGas();
				DeactivateVehicle();
			}
			return;
		}

		if(!isBoarded || !m_ignitionStarted)
			return;

		float playerMove = InputManager.LeftThumbStickVector.y;

		rigidbody.AddRelativeForce(0, 0, (playerMove * forwardSpeed));

		float playerSide = 0;
		float assistRotation = 0;

		if(PlayerOsiris.isLockedOn && InputManager.Firing && PlayerOsiris.lockOnTarget != null)
		{
			if(currentLockOnTarget != PlayerOsiris.lockOnTarget)
				aimModifier = 0.1f;
			
			currentLockOnTarget = PlayerOsiris.lockOnTarget;
			
			// At 0.02 s per step, one lerp takes the gain from 0.1 to 0.1 + 4.9 * 0.06 = 0.394,
			// and it keeps approaching 5 while firing at the same target.
			aimModifier = Mathf.Lerp(aimModifier, 5.0f, Time.deltaTime * 3);
			
			Vector3 diff = (PlayerOsiris.lockOnTarget.position - transform.position);
			// The dot with the right axis is +1 for a target square to the right, -1 to the left
			// and 0 ahead, so the assist yaws toward the target. It is added after the clamp, so
			// total yaw can exceed 1.
			assistRotation = Vector3.Dot(transform.right, diff.normalized) * aimModifier;
		}else
		{
			aimModifier = 0.1f;
		}

		// Takes the signed square of the stick, so 0.5 gives 0.25 while full deflection still
		// gives 1, which keeps fine control near the centre.
		playerSide = InputManager.RightThumbStickVector.x * Mathf.Abs(InputManager.RightThumbStickVector.x);
		smoothMouseSpeed = Mathf.Lerp(smoothMouseSpeed, InputManager.RightThumbStickDelta.x, Time.deltaTime * 10);

		playerSide += smoothMouseSpeed;
		playerSide = Mathf.Clamp(playerSide, -1, 1);
		playerSide += assistRotation;

		transform.Rotate(0, playerSide * turnSpeed, 0);

		float playerSideMove = InputManager.LeftThumbStickVector.x;

		rigidbody.AddRelativeForce((playerSideMove * sideSpeed), 0, 0);


		// Fuel impl
		if(Time.time > nextFuelUsage)
		{
			nextFuelUsage = Time.time + fuelConsumptionRate;
			VehiceControl.Fuel.x = VehiceControl.Fuel.x - fuelConsumptionAmount;
			GameController.PlayerFuel = VehiceControl.Fuel.x;
		}
		
		float newPower = Mathf.Lerp(ExhaustRateMin, ExhaustRateMax, playerMove);
		ExhaustParticle[0].startSize = newPower;
		ExhaustParticle[1].startSize = newPower;
		
		float right1 = 0; float left1 = 0;
		
		if(playerSide > 0)
			right1 = 1;
		if(playerSide < 0)
			left1 = 1;
		
		float right2 = 0; float left2 = 0;
		
		if(playerSideMove > 0)
			right2 = 1;
		if(playerSideMove < 0)
			left2 = 1;
		
		// Both tails tilt 20 degrees per unit of combined turn and strafe, around 90 and 270. For
		// example, turn 0.5 plus strafe 1 gives 120 and 300.
		float rot = 90 + ((playerSide + playerSideMove) * 20);

		Vector3 tailAngles = TailObject[0].localEulerAngles;
		tailAngles.z = rot;
		TailObject[0].localEulerAngles = tailAngles;
				
		rot = 270 + ((playerSide + playerSideMove) * 20);

		tailAngles = TailObject[1].localEulerAngles;
		tailAngles.z = rot;
		TailObject[1].localEulerAngles = tailAngles;
		
		
		float powerAnim =(1 + playerMove)/2;
		
		finsOpenRight.normalizedTime =  (1 + playerMove)/2;
		finsOpenLeft.normalizedTime =  (1 + playerMove)/2;
		// Only the engine on the side of the input opens. For example, turn -0.4 and strafe -0.5
		// give left 0.9 and right 0.
		engineOpenLeft.normalizedTime = (left1 * Mathf.Abs(playerSide) + left2 * Mathf.Abs(playerSideMove));
		engineOpenRight.normalizedTime = (right1 * Mathf.Abs(playerSide) + right2 * Mathf.Abs(playerSideMove));
		
		// Using squared speed gives full pitch and volume at about 63 units/s, since 63² ≈ 4000.
		// At 20 units/s, t is 400 / 4000 = 0.1, so the default pitch is 1 + 4 * 0.1 = 1.4.
		float t = Mathf.InverseLerp(0, 4000, rigidbody.velocity.sqrMagnitude);
		EngineAudio.pitch = Mathf.Lerp(minPitch, maxPitch, t);
		EngineAudio.volume = Mathf.Lerp(minVolume, maxVolume, t);
		if(!EngineAudio.isPlaying)
			EngineAudio.Play();
		EngineAudio.loop = true;
		
		rigidbody.AddForce(-Vector3.up * GravityAmount);
		
		if(Time.time > nextHeatSend)
		{
			nextHeatSend = Time.time + 0.2f;
			UnityAnalyticsHeatmap.HeatmapEvent.Send("Hovercraft Movement", transform.position, Time.time);
		}
	}
	
	public virtual void DeactivateVehicle()
	{
		ExhaustParticle[0].Stop();
		ExhaustParticle[1].Stop();
		dustParticle[0].Stop();
		dustParticle[1].Stop();
		
		LensFlares[0].SetActive(false);
		LensFlares[1].SetActive(false);
	}
	
	public virtual void ActivateVehicle()
	{
		ExhaustParticle[0].Play();
		ExhaustParticle[1].Play();
		ExhaustParticle[0].startSize = ExhaustStartRate;
		ExhaustParticle[1].startSize = ExhaustStartRate;
		dustParticle[0].Play();
		dustParticle[1].Play();
		LensFlares[0].SetActive(true);
		LensFlares[1].SetActive(true);
	}
	
	public virtual void Hover()
	{
		RaycastHit hit = new RaycastHit();
	
		for(int i = 0; i < hoverPoint.Length; i++)
		{	
			// Casts an unlimited-range ray straight down in world space, so the hover force stays
			// vertical even when the craft tilts.
			if(Physics.Raycast(hoverPoint[i].position, -Vector3.up, out hit, Mathf.Infinity, hoverMask))
			{
				float distance = hit.distance;
				groundPos = hit.point;
				
				// Adding i to the phase puts each point's sine out of step with the others, so the
				// craft rocks instead of bobbing evenly.
				distance -= Mathf.Sin(Time.time * undulationSpeed + i) * undulationOffset;
				// Example with floatHeight 2, GravityAmount 50 and bounceDamp 0.2: distance 1
				// gives power 0.5 and a force of 5 up. Distance 4 gives power -1, which is scaled
				// to -0.2 and pulls 2 down.
				float power = (floatHeight - distance) / floatHeight;
				
				if(power < 0)
					power *= 0.2f;
				
				Vector3 bounce = -Gravity * GravityAmount * (power * bounceDamp);
				
				rigidbody.AddForceAtPosition(bounce, hoverPoint[i].position);
				
				Debug.DrawLine(hoverPoint[i].position, hit.point, Color.red);
			}
		}
			
		// Within 10 units below the centre, Terrain-tagged ground starts the dust and any other
		// surface stops it. With no hit, the dust stays as it is.
		if(Physics.Raycast(transform.position, -Vector3.up, out hit, 10, dustMask))
		{
			if(hit.collider.tag == "Terrain")
			{
				if(dustParticle[0].isStopped)
				{
					dustParticle[0].Play();
					dustParticle[1].Play();
				}
			}else
			{
				if(dustParticle[0].isPlaying)
				{
					dustParticle[0].Stop();
					dustParticle[1].Stop();
				}
			}
		}
	}

	public virtual void FlipCheck()
	{
		RaycastHit hit = new RaycastHit();

		// A hit along the craft's own up axis means ground is overhead, so the craft is upside
		// down. Pushing against up at the third hover point levers it over.
		if(Physics.Raycast(transform.position, transform.up, out hit, Mathf.Infinity, hoverMask))
		{
			rigidbody.AddForceAtPosition(-transform.up * flipForce, hoverPoint[2].position);
			Debug.DrawLine(transform.position, hit.point, Color.white);
		}else
			{
				m_NextCast = Time.time + 1.0f;
			}
	}
}
