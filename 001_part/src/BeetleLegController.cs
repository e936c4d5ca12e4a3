/*
 * Aims a chain of leg segments at a detached, hidden target every frame. Each segment but the last
 * turns toward the target plus an offset that stretches toward extendedOffset as the target moves
 * away. The last segment is eased toward the ground normal below it and dropped to ground height
 * when near the target.
 */
using System;

using UnityEngine;




[Serializable]
public class BeetleLegController : MonoBehaviour
{

	public Vector3 segmentForward = Vector3.forward;
	public Transform[] legSegment;
	public Transform target;
	public Vector3[] offset;
	public Vector3[] extendedOffset;
	
	public float lerpStrengh = 5;
	public float minDistance = 5;
	public LayerMask layermask;
	public float RotationSpeed = 20;

	private Vector3 defaultRot;

	public virtual void  Start (){
		target.parent = null;
		target.renderer.enabled = false;
	}

	public virtual void  LateUpdate (){

		for(int i = 0; i < legSegment.Length; i++){
			// Vector3.Lerp clamps its factor at 1, so with lerpStrengh 5, a target 5 or more units
			// from the first segment gets the full extendedOffset.
			Vector3 DesiredPoditionAngle = (target.position + (Vector3.Lerp(offset[i], extendedOffset[i], Vector3.Distance(legSegment[0].position, target.position) / lerpStrengh)) - legSegment[i].position);		
						
			if(i == legSegment.Length - 1){
				RaycastHit hit = new RaycastHit();
				if(Physics.Raycast(legSegment[i].position, -Vector3.up, out hit, Mathf.Infinity, layermask)){
					Quaternion rotationAngler = Quaternion.FromToRotation(legSegment[i].up, hit.normal) * legSegment[i].rotation;
					if(Vector3.Distance(legSegment[i].position, target.position) < minDistance){
						Vector3 look = legSegment[i].position;
						look.y = hit.point.y; 
						legSegment[i].position = look;
					}
					legSegment[i].rotation = Quaternion.Lerp(legSegment[i].rotation, rotationAngler, Time.deltaTime * RotationSpeed);	
				}					
			}
			else
				legSegment[i].rotation = Quaternion.LookRotation(DesiredPoditionAngle, segmentForward);
		}	
	}
}
