/*
 * Turns thumb-stick input into motor, brake, gear and steering values for one selected car out of
 * a list, and burns player fuel while driving. Start parks every car, then selects the startup
 * car; Update drives that car only in gameplay with a started vehicle, a matching vehicle type and
 * a living player. SwitchCar and SelectCar change which car receives input.
 */
using UnityEngine;
using Rewired;

[System.Serializable]
public class CarMain : MonoBehaviour {

	public CarControl[] Cars;
	public VehicleState[] Type;
	public int startupCar;
    public Light MainLight;
	public bool reverseRequiresStop = true;
	public Rigidbody Payload;
	public float slowTime = 0.25f;
	public bool showHelp = false;
	public bool guiEnabled = true;

	public GUIStyle BigTextStyle;
	public GUIStyle TextStyle;
	public GUIStyle BoxStyle;
	public GUISkin guiSkin;

	[System.NonSerialized]
	public static int m_currentCar = 0;
	private CarControl m_Car;
	private CarTelemetry m_CarTelemetry;
	private CarSettings m_CarSettings;
	private CarCameras m_CarCameras;
	private CarControl m_SecondaryCar;
	private bool m_bBrakeRelease = false;
	private bool m_bAccelRelease = false;
	private float GEARSPEEDMIN = 0.5f;
	private float nextFuelUsage = 0;
	public float fuelConsumptionRate = 0.008f;
	public float fuelConsumptionAmount = 0.008f;

	public virtual CarControl getSelectedCar () { return Cars [m_currentCar];}

	public virtual void SetFuelConsumption (Vector2 val)
	{
		fuelConsumptionRate = val.x;
		fuelConsumptionAmount = val.y;
	}

	public virtual void Start () {
		// Start with the selected car at the start..
		m_currentCar = startupCar;
		// Clamps a startup index that is too high to the last car, e.g. startupCar 5 with 3 cars
		// gives index 2.
		if( m_currentCar >= Cars.Length )
			m_currentCar = Cars.Length-1;

		for( int i = 0; i < Cars.Length; i++ )
			DisableCar( Cars[i] );

		SelectCar( Cars[m_currentCar] );
	}

    /// <summary>
    /// Leaves the selected car braking fully with no throttle or steering when this component is
    /// disabled.
    /// </summary>
    public virtual void OnDisable()
    {
        var CarController = getSelectedCar();
        CarController.motorInput = 0;
        CarController.steerInput = 0;
        CarController.brakeInput = 1;
    }

	public virtual void Update() {
		// The car's CarSettings, cached by SelectCar, must exist here; externalInput set on it
		// stops this component from sending input.
		if (!m_CarSettings.externalInput && GameController.State == GameState.GAME && GameController.Vehicle == Type[m_currentCar] && VehicleController.VehicleStarted && !GameController.IsPlayerDead) {
			SendInput ( Cars[m_currentCar] );
		}
		else if (GameController.State == GameState.CINEMA || GameController.IsPlayerDead){
			DisableCar (Cars[m_currentCar]);
		}

		if(Input.GetKeyDown(KeyCode.F11))
		{
			// F11 applies a large sideways impulse and a roll torque to the current car.
			m_Car.rigidbody.AddForce(m_Car.transform.right * 50000, ForceMode.Impulse);
			m_Car.rigidbody.AddTorque(m_Car.transform.forward * 50000, ForceMode.Impulse);
		}
	}

	public virtual void SwitchCar( int iDir ) {

		// Check for other cars
		if( Cars.Length < 2 )
			return;

		DisableCar( Cars[m_currentCar] );

		// Find Index Of Next Car To Use..
		m_currentCar = m_currentCar + (int)Mathf.Sign( iDir );
		if( m_currentCar < 0 )
			m_currentCar = Cars.Length-1;
		else if( m_currentCar >= Cars.Length )
			m_currentCar = 0;

		SelectCar( Cars[m_currentCar] );
	}

	public virtual void DisableCar( CarControl Car ) {
		Car.motorInput = 0;
		Car.brakeInput = 1;
	}

	public virtual void SelectCar( CarControl Car ) {

		// Set Current Car
		if (m_Car) 
			m_SecondaryCar = m_Car;
		m_Car = Car;

		m_CarSettings = Car.GetComponent(typeof(CarSettings)) as CarSettings;

		m_CarCameras = Car.GetComponent(typeof(CarCameras)) as CarCameras;
	}

	// Send Input to car Controller
	public virtual void SendInput( CarControl Car ) {

		float steerInput = 0;
		float motorInput = 0;
		float brakeInput = 0;

		steerInput = Mathf.Clamp(InputManager.LeftThumbStickVector.x, -1f, 1.0f);
			
		// A squared length above 0.01 is a dead zone: the stick must be more than 0.1 from centre
		// before any throttle or brake is applied.
		if (InputManager.LeftThumbStickVector.sqrMagnitude > 0.01f) {
			if (InputManager.LeftThumbStickVector.y > 0) {
				motorInput = 1;
				brakeInput = 0;
			} else {
				motorInput = 0;
				brakeInput = 1;
			}
		} else {
			motorInput = 0;
			brakeInput = 0;
		}

		// Holding either fire button scales drive down, e.g. full forward gives a motor value of
		// 0.3.
		if (InputManager.shootButtonDown || InputManager.missileButtonDown) {
			motorInput *= 0.3f;
			brakeInput *= 0.3f;
		}
		// This runs before the deduction below, so fuel that drops to zero only cuts drive from
		// the next call on.
		if (GameController.PlayerFuel <= 0) {
			motorInput = 0;
			brakeInput = 0;
		}

		int handBrakeInput = 0;

		float forwardsVel = Vector3.Dot(Car.rigidbody.velocity,Car.transform.forward);
		float sidewaysVel = Vector3.Dot(Car.rigidbody.velocity,Car.transform.right);
		float velAngle = Car.rigidbody.angularVelocity.magnitude;

		float fSqZ = (forwardsVel * forwardsVel);
		float fSqX= (sidewaysVel * sidewaysVel);

		float finalMotor = 0;
		float finalBrake = 0;

		// Fuel drains by fuelConsumptionAmount once every fuelConsumptionRate seconds whenever
		// input is sent, even with the stick centred.
		if(Time.time > nextFuelUsage)
		{
			nextFuelUsage = Time.time+fuelConsumptionRate;
			GameController.PlayerFuel -=  fuelConsumptionAmount;
		}
		//Forward Movement
		if (motorInput > 0) {
			Car.gearInput = +1;
			finalMotor = motorInput;
			finalBrake = 0;
		}
		//Backwards Movement
		else if (brakeInput > 0 && motorInput <= 0 ) {
			// Reverse is driven through the motor channel in gear -1 with zero brake, so a
			// pulled-back stick gives a motor value of 1 backwards.
			Car.gearInput = -1;
			finalMotor = brakeInput;
			finalBrake = 0;
		} else if(motorInput > GEARSPEEDMIN) // Forwards Gear Engagement
		{
			Car.gearInput = +1;
		} else if( brakeInput > GEARSPEEDMIN) {
			Car.gearInput = -1;
		}
		else { // Neutral Gear Engagement
			// A centred stick leaves both inputs at zero and selects neutral.
			Car.gearInput = 0;
		}
		Car.steerInput = steerInput;
		Car.motorInput = finalMotor;
		Car.brakeInput = finalBrake;
		Car.handbrakeInput = handBrakeInput;
	}
}
