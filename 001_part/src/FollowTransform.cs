/*
 * Snaps this object onto a target's position every frame. It can also copy the target's facing.
 */
using UnityEngine;

[System.Serializable]
public class FollowTransform : MonoBehaviour {
	
	public Transform targetTransform;

	public bool faceForward = false;

	private Transform thisTransform;
	
	public void Start (){
		// Caches the transform once; targetTransform must be assigned before Update runs.
		thisTransform = this.transform;
	}
	
	public void Update (){
		thisTransform.position = targetTransform.position;

		if(faceForward) thisTransform.forward = targetTransform.forward; //face forward

	}
}
