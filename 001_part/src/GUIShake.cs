/*
 * Moves each GUIToShake transform to its recorded start position plus the noise controller's
 * offset while PlayerOsiris reports shaking. In all other cases it puts the transforms back. For a
 * timed shake it ends the shake itself through PlayerOsiris.SetShaking(false) once ShakeEndTime
 * has passed.
 */
using System;
using UnityEngine;
using Rewired;

[Serializable]
public class GUIShake : MonoBehaviour {
	
	public NoiseMovement noiseController;
	
	
	public Transform[] GUIToShake;
	
	private Vector3[] OriginalPositions;
	
	public virtual void Start() {
		// Positions are captured once, so GUI that is moved after Start snaps back to these points
		// on a later frame.
		OriginalPositions = new Vector3[GUIToShake.Length];
		for (int i = 0; i < GUIToShake.Length; i++) {
			OriginalPositions[i] = GUIToShake[i].position;
		}
	}
	
	public virtual void Update() {
		
		if (PlayerOsiris.isShaking && !PlayerOsiris.ShakeTimed) {
			noiseController.NoiseTimed(0.1f);
			for (int i = 0; i < GUIToShake.Length; i++) {
				// The offset is added to the original position, so the GUI jitters around it; the
				// originals come back when shaking ends.
				GUIToShake[i].position = OriginalPositions[i] + noiseController.offset;
			}
			return;
		}
		if (PlayerOsiris.isShaking && PlayerOsiris.ShakeTimed) {
			noiseController.NoiseTimed(0.1f);
			// On the frame the timed shake ends, the transforms keep their last shaken positions;
			// the next frame falls through to the restore loop.
			if (!(Time.time <= PlayerOsiris.ShakeEndTime)) {
				PlayerOsiris.SetShaking(false);
				return;
			}
			for (int i = 0; i < GUIToShake.Length; i++) {
				GUIToShake[i].position = OriginalPositions[i] + noiseController.offset;
			}
			return;
		}
		
			for (int i = 0; i < GUIToShake.Length; i++) {
				GUIToShake[i].position = OriginalPositions[i];
			}
		
		
	}
}
