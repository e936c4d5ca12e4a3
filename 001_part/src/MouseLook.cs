/*
 * Turns this object from the mouse axes in the editor, or from the LookTouchPad joystick
 * elsewhere. Yaw is read from the current angle each frame, while pitch accumulates and is
 * clamped.
 */
using UnityEngine;

[System.Serializable]
public class MouseLook : MonoBehaviour {
	
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	public float minimumX = -360F;
	public float maximumX = 360F;
	public float minimumY = -60F;
	public float maximumY = 60F;
	float rotationX = 0F;
	float rotationY = 0F;
	Joystick thumbJoystick;
	GameObject thumbJoystickObject;
	
	public virtual void Awake () {
		thumbJoystickObject = GameObject.Find("LookTouchPad");
   		thumbJoystick = (Joystick) thumbJoystickObject.GetComponent(typeof(Joystick));
	}
	
	public virtual void Update ()
	{
		if(Application.isEditor)
		{
			rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
		}else {
			// Touch input yaws at twice the rate it pitches.
			rotationX = transform.localEulerAngles.y + thumbJoystick.position.x * 2;
			rotationY += thumbJoystick.position.y * 1;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
		}
		
		// Pitch is negated because a positive Euler x angle tilts the view down.
		transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
	}
}
