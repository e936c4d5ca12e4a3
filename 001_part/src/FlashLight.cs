/*
 * Makes a light follow the first-person camera, easing its rotation toward the camera's facing and
 * its position toward a target point offset against camera velocity. Awake tints the light per
 * loaded level and, in Deathmatch or CaptureTheFlag, detaches it from its parent, while OnDisable
 * in those modes passes it to GameController.
 */
using UnityEngine;

using System;

[Serializable]
public class FlashLight : MonoBehaviour {
	public Vector3 movementAmount;
	public float smoothAmount;
	public Transform parent;
	public Camera fpsCam;
	public Transform target;
	public Color[] lightColor;
	public virtual void OnDisable() {
		if(GameController.Me != null && GameController.Me.gameType == MissionType.Deathmatch || GameController.Me != null && GameController.Me.gameType == MissionType.CaptureTheFlag) {
			GameController.Me.SendMessage("AwakenObject",gameObject);
		}
	}

	public virtual void Awake() {
		string LevelName = Application.loadedLevelName.ToString();
		// Levels other than these four keep the light's existing colour, and lightColor needs at
		// least four entries.
		if(LevelName == "Hive_Tunnels1") {
			light.color = lightColor[0];
		}
		else {
			if(LevelName == "Hive_Tunnels2") {
				light.color = lightColor[1];
			}
			else {
				if(LevelName == "Hive_Mine") {
					light.color = lightColor[2];
				}
				else {
					if(LevelName == "Hive_Hallway") {
						light.color = lightColor[3];
					}
				}
			}
		}

		if(GameController.Me.gameType == MissionType.Deathmatch || GameController.Me.gameType == MissionType.CaptureTheFlag) {
			transform.parent = null;
		}
	}

	public virtual void Update() {
		UnityEngine.Quaternion CameraRotation = UnityEngine.Quaternion.LookRotation(fpsCam.transform.forward);
		// The Lerp factor is deltaTime*smoothAmount, so at 60 fps with the default 3 the light
		// covers 0.05 of the remaining gap each frame.
		transform.rotation = UnityEngine.Quaternion.Lerp(transform.rotation,CameraRotation,UnityEngine.Time.deltaTime*smoothAmount);
		// Camera velocity is turned into camera-local space, negated and scaled by
		// movementAmount.z, so the light trails opposite to movement.
		transform.position = UnityEngine.Vector3.Lerp(transform.position,(target.position+(-fpsCam.transform.InverseTransformDirection(fpsCam.camera.velocity)*movementAmount.z)),UnityEngine.Time.deltaTime*smoothAmount);
	}

	public FlashLight() {
		smoothAmount = 3f;
	}
	public void Main() {
	}
}
