/*
 * Destroys its own object at Start, so Update has nothing to do. _Graphics turns the projector off
 * for settings of 3 or lower and on for higher ones.
 */
using System;
using UnityEngine;
using Rewired;

[Serializable]
public class Shadow : MonoBehaviour {
	
	
	public Vector3 offset;
	
	
	public bool staticObj;
	
	private Projector projector;
	
	private Transform target;
	
	private float nextDistanceCheck;
	
	private bool forceDisable;
	
	public virtual void Start() {
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public virtual void Update() {

	}
	
	public virtual void _Graphics(MessageGraphics msg) {
		if (msg.setting <= 3) {
			projector.enabled = false;
			forceDisable = true;
			return;
		}
		projector.enabled = true;
		forceDisable = false;
	}
}
