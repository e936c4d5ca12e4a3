/*
 * Eases the camera toward a target each physics step while keeping it turned toward the player
 * around the vertical axis only.
 */
using UnityEngine;

[System.Serializable]
public class CameraScroll : MonoBehaviour
{
	//LOOK AT PLAYER
	public Transform target;
	public Transform player;
	public float distanceY = 17.0f;
	public int distanceZ = -8;
	public float springiness = 20.0f;
	public float hSliderValue = 0.0f;

	public virtual void Start () {
	  }

	public virtual void FixedUpdate () {
		// In FixedUpdate deltaTime is the fixed step; at 0.02 with springiness 20 the camera
		// closes 40% of the gap per step.
		transform.position = Vector3.Lerp(transform.position,target.position,Time.deltaTime*springiness);
		
		
	    transform.LookAt (player);
	    Vector3 angles = transform.localEulerAngles;
	    angles.x = 0;
	    transform.localEulerAngles = angles;
	    angles = transform.localEulerAngles;
	    angles.z = 0;
	    transform.localEulerAngles = angles;
	   
	    }
}
