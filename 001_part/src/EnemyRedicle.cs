/*
 * Places a marker on the GUI camera over the point where the main camera sees Target. It shows the
 * marker only while the player's gun points near Target and labels it with the rounded distance in
 * metres. The player and gun objects are found by name at Start, and the marker destroys itself
 * once Target is gone.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Rewired;

[Serializable]
public class EnemyRedicle : MonoBehaviour {
	
	private GameObject playerTarget;
	
	private GameObject playerGun;
	
	
	public TextMesh TestMesh;
	
	
	public Camera CameraGUI;
	
	
	public Camera CameraMain;
	
	
	public Vector3 ScreenPos;
	
	
	public Transform Target;
	
	public virtual void Start() {
		playerTarget = GameObject.Find("Player");
		playerGun = GameObject.Find("PlayerGun");
		// Parenting under the GUI camera keeps the marker in that camera's space; the position and
		// rotation reset here are then driven by Update.
		transform.parent = CameraGUI.transform;
		transform.position = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
	}
	
	public virtual void Update() {
		if (Target == null) {
			UnityEngine.Object.Destroy(gameObject);
		} else {
			Vector3 gunForward = Vector3.Normalize(playerGun.transform.TransformDirection(Vector3.forward));
			Vector3 playerPosition = playerTarget.transform.position;
			Vector3 targetToPlayer = Vector3.Normalize(playerPosition - Target.transform.position);
			float aimDot = Vector3.Dot(gunForward, targetToPlayer);
			// targetToPlayer points from the target to the player, so aiming at the target gives a
			// dot near -1. Below -0.9 is within about 26 degrees.
			if (!(aimDot >= -0.9f)) {
				renderer.enabled = true;
			} else {
				renderer.enabled = false;
			}
			Vector3 screenPoint = CameraMain.WorldToScreenPoint(Target.transform.position);
			// The screen point goes back into the GUI camera's world at a fixed depth of 20, so
			// the marker's depth does not depend on how far Target is.
			Vector3 guiPoint = CameraGUI.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 20f));
			// A factor of deltaTime times 20 eases the marker toward the point; at 60 fps it
			// covers about a third of the remaining gap each frame.
			transform.position = Vector3.Lerp(transform.position, guiPoint, Time.deltaTime * 20);
			TestMesh.text = (string.Empty + Mathf.RoundToInt(Vector3.Distance(playerPosition, Target.transform.position))) + " M";
		}
	}
}
