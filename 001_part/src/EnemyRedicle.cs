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
		((Component)this).transform.parent = ((Component)CameraGUI).transform;
		((Component)this).transform.position = Vector3.zero;
		((Component)this).transform.localEulerAngles = Vector3.zero;
	}
	
	public virtual void Update() {
		if (Target == null) {
			UnityEngine.Object.Destroy(((Component)this).gameObject);
		} else {
			Vector3 lhs = Vector3.Normalize(playerGun.transform.TransformDirection(Vector3.forward));
			Vector3 position = playerTarget.transform.position;
			Vector3 rhs = Vector3.Normalize(position - ((Component)Target).transform.position);
			float num = Vector3.Dot(lhs, rhs);
			// rhs points from the target to the player, so aiming at the target gives a dot near
			// -1. Below -0.9 is within about 26 degrees.
			if (!(num >= -0.9f)) {
				((Component)this).renderer.enabled = true;
			} else {
				((Component)this).renderer.enabled = false;
			}
			Vector3 vector = CameraMain.WorldToScreenPoint(((Component)Target).transform.position);
			// The target is projected to screen space with the main camera, then back to world
			// space at depth 20 in the GUI camera.
			Vector3 vector2 = CameraGUI.ScreenToWorldPoint(new Vector3(((Vector3)vector).x, ((Vector3)vector).y, 20f));
			((Component)this).transform.position = Vector3.Lerp(((Component)this).transform.position, vector2, Time.deltaTime * 20);
			// Shows the distance from the player in whole metres.
			TestMesh.text = (string.Empty + Mathf.RoundToInt(Vector3.Distance(position, ((Component)Target).transform.position))) + " M";
		}
	}
}
