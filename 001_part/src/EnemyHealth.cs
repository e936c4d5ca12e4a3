/*
 * Keeps this object at the target's position plus offset and turns it to face the main camera each
 * frame. It scales the object with camera distance and destroys it once the target is gone.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Rewired;

[Serializable]
public class EnemyHealth : MonoBehaviour {
	
	public Transform target;
	
	
	public Vector3 offset;
	
	public virtual void Update() {
		if (target == null) {
			UnityEngine.Object.Destroy(gameObject);
		} else {
			transform.LookAt(Camera.main.transform.position);
			Vector3 barPosition = target.position + offset;
			transform.position = barPosition;
			float distanceFactor = Vector3.Distance(Camera.main.transform.position, barPosition) / 50f;
			// Lerp clamps its factor, so the scale runs from 0.2 at the camera to 1 at 50 units or
			// more; at 25 units it is 0.6.
			float scale = Mathf.Lerp(0.2f, 1f, distanceFactor);
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
