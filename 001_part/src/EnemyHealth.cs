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
		// The bar removes itself once its target is gone.
		if (target == null) {
			UnityEngine.Object.Destroy(((Component)this).gameObject);
		} else {
			((Component)this).transform.LookAt(((Component)Camera.main).transform.position);
			Vector3 vector = target.position + offset;
			((Component)this).transform.position = vector;
			float num = Vector3.Distance(((Component)Camera.main).transform.position, vector) / 50f;
			// Scale grows with camera distance: 0.2 at the camera, 0.6 at 25 units, and 1 from 50
			// units on, since Lerp clamps.
			float num2 = Mathf.Lerp(0.2f, 1f, num);
			((Component)this).transform.localScale = new Vector3(num2, num2, num2);
		}
	}
}
