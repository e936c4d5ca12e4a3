using System;
using UnityEngine;
using Rewired;

[Serializable]
public class SmoothRandomRotation : MonoBehaviour {
	
	public float speed = 1f;
	
	
	public Vector3 range = new Vector3(1f, 1f, 1f);
	
	private Vector3 rotation;
	
	private Vector3 offset;
	
	private Vector3 target;
	
	public virtual void Start() {
		// Records the Euler angles the object starts with.
		rotation = transform.eulerAngles;
	}
	
	public virtual void Update() {
		// Eases toward a random offset within range of the start, and picks the next once there.
		if ((offset - target).sqrMagnitude < 0.01f)
			target = new Vector3(UnityEngine.Random.Range(-range.x, range.x), UnityEngine.Random.Range(-range.y, range.y), UnityEngine.Random.Range(-range.z, range.z));
		offset = Vector3.Lerp(offset, target, speed * Time.deltaTime);
		transform.eulerAngles = rotation + offset;
	}
}
