using System;
using UnityEngine;
using Rewired;

[Serializable]
public class SmoothRandomRotation : MonoBehaviour {
	
	public float speed = 1f;
	
	
	public Vector3 range = new Vector3(1f, 1f, 1f);
	
	private Vector3 rotation;
	
	public virtual void Start() {
		// Records the Euler angles the object starts with.
		rotation = ((Component)this).transform.eulerAngles;
	}
	
	public virtual void Update() {
	}
}
