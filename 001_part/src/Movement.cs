/*
 * Pushes a physics body with camera-relative force, taken from keyboard axes in the editor or from
 * a touch stick elsewhere, and yaws it with horizontal input. It toggles a shared static polarity
 * on each press of the jump pad or Fire1, and shrinks an energy-meter bar as damage arrives,
 * reloading the level once the bar is empty. Awake finds the touch pads by name, and Start records
 * the bar's full width, which UpdateHealthMeter uses as its ceiling.
 */
using UnityEngine;

[System.Serializable]
public class Movement : MonoBehaviour {

	public float speed = 50.0f;
	public float smooth = 5.0f;
	public Vector3 origin = new Vector3(0, 0, 0);
	public Transform cameraTarget;
	public Transform energyMeter;
	float heathMeterSize;
	
	GameObject jumpJoystickObject;
	GameObject actionJoystickObject;
	GameObject thumbJoystickObject;
	
	Joystick jumpJoystick;
	Joystick actionJoystick;
	Joystick thumbJoystick;

	float x,z;
	float leftThumbStickX;
	float leftThumbStickZ;
	
	Vector3 LeftThumbStickVector;
	
	bool canJump = true;
	bool canBurst = true;
	int armourAmount = 50;
	
	Ray ray;
	Plane plane = new Plane(Vector3.up, Vector3.zero);
	Vector3 hitPoint = Vector3.zero;

	float inputX, inputY;
	Vector3 forward = Vector3.zero;
	Vector3 right = Vector3.zero;
	Vector3 moveDirection = Vector3.zero;
	bool iPhone;
	[System.NonSerialized]
	public static int PlayerPolarity = 1;

	public virtual void Awake ()
	{
		// The field is static and shared by all instances, so Awake resets it to 1 on each load.
		PlayerPolarity = 1;
		jumpJoystickObject = GameObject.Find("JumpTouchPad");
		thumbJoystickObject = GameObject.Find("ThumbStick");
   		jumpJoystick = (Joystick) jumpJoystickObject.GetComponent(typeof(Joystick));
   		thumbJoystick = (Joystick) thumbJoystickObject.GetComponent(typeof(Joystick));
		if(Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android)
			iPhone = true;
	}
    
    	// Use this for initialization
	public virtual void Start () 
	{
		heathMeterSize = energyMeter.localScale.x;
		hitPoint.y = 2;
	}
	
	public virtual void FixedUpdate ()
	{
		forward = cameraTarget.transform.TransformDirection(Vector3.forward);
		right = cameraTarget.transform.TransformDirection(Vector3.right);
		
		x = Input.GetAxis("Horizontal") * Time.deltaTime * speed;
		z = Input.GetAxis("Vertical") * Time.deltaTime * speed;
		
		if(Application.isEditor)
		{
			inputX = Input.GetAxis("Horizontal");
			inputY = Input.GetAxis("Vertical");
		}else{
			inputX = thumbJoystick.position.x;
			inputY = thumbJoystick.position.y;
		}
		
		// Force follows the camera target's axes, so pushing the stick up drives the body the way
		// the camera faces.
		moveDirection = (forward * inputY * speed) + (right * inputX * speed);
		rigidbody.AddForce(moveDirection);
		
		Vector3 angles = transform.eulerAngles;
		angles.y = transform.eulerAngles.y + inputX * 5;
		transform.eulerAngles = angles;
		bool press;
		
			if(iPhone)
			{
				if(jumpJoystick.IsFingerDown())
					press = true;
				else 
					press = false;
			}else
			{
				if(Input.GetButton("Fire1"))
					press = true;
				else 
					press = false;
			}
			
			// canJump makes the toggle edge-triggered: holding the button flips polarity once, and
			// the toggle rearms only after release. The material turns blue for +1 and red for -1.
			if(press)
			{
				if(canJump)
				{
					canJump = false;
					PlayerPolarity *= -1;
				
					if(PlayerPolarity > 0) 
						renderer.materials[0].color = Color.blue;
					else
						renderer.materials[0].color = Color.red;
				}
			
			}else{
				canJump = true;
			}
	}
	
	public virtual void TakeDamage(float damageAmount)
	{
		UpdateHealthMeter(damageAmount, false);
	}
	
	public virtual void UpdateHealthMeter(float amount, bool animation)
	{
		Vector3 scale = energyMeter.localScale;
		// Each armourAmount of damage removes one unit of bar width, so 10 damage takes 0.2 off. A
		// negative amount refills the bar, capped at the starting width.
		scale.x = energyMeter.localScale.x - (amount / armourAmount);
		energyMeter.localScale = scale;
		if(energyMeter.localScale.x > 0)
		{
			float width = Mathf.Clamp(energyMeter.localScale.x, 0, heathMeterSize);
			energyMeter.localScale = new Vector3(width, energyMeter.localScale.y, energyMeter.localScale.z);
		}else
			Application.LoadLevel("movementTest");
	}
}
