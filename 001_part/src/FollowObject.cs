/*
 * Eases this object toward a target each frame. It either turns to face the target or blends
 * toward the target's own rotation.
 */
using UnityEngine;

[System.Serializable]
public class FollowObject : MonoBehaviour {

	public Transform Target = null;
	public bool RotateWithObject = true;
	public float Smooth = 5.0f;
	public int TurnSmooth = 10;

	public void  Update (){
		// Moves a fraction deltaTime*Smooth of the remaining gap each frame. At 60 fps with Smooth
		// 5, that is about 8% per frame, so motion slows as it nears.
		transform.position = Vector3.Lerp(transform.position, Target.position, Time.deltaTime * Smooth);
		if (RotateWithObject) {
			Vector3 relativePos = Target.position - transform.position;
		    // A zero direction cannot form a look rotation, so turning is skipped once the
		    // positions coincide.
		    if (relativePos != Vector3.zero)
			{
				relativePos.Normalize();
			   Quaternion rotation = Quaternion.LookRotation(relativePos, Vector3.up);
		       transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * TurnSmooth);
		    }
		}
		else transform.rotation = Quaternion.Lerp(transform.rotation, Target.rotation, Time.deltaTime * TurnSmooth);
        
    }
}
