/*
 * Every UpdateRate seconds, raycasts down from 10 units above the object and sets the particle
 * start colour to the colour of the surface it hits. For Terrain-tagged hits it uses
 * FXManager.LevelSurfaceColor instead.
 */
using System;
using UnityEngine;
using Rewired;

[Serializable]
public class RaycastParticleColor : MonoBehaviour {
	
	public Color surfaceColor;
	
	
	public LayerMask layerMask;
	
	
	public ParticleSystem ParticleComp;
	
	
	public float UpdateRate = 0.5f;
	
	private float NextUpdate;
	
	public virtual void Start() {
		surfaceColor = FXManager.LevelSurfaceColor;
	}
	
	public virtual void Update() {
		if (!(Time.time <= NextUpdate)) {
			NextUpdate = Time.time + UpdateRate;
			RaycastHit hit = default(RaycastHit);
			Vector3 origin = transform.position + Vector3.up * 10f;
			// On a miss the start colour is left as it was.
			if (UnityEngine.Physics.Raycast(origin, Vector3.down, out hit, Mathf.Infinity, layerMask.value)) {
				if (!hit.collider.CompareTag("Terrain")) {
					surfaceColor = hit.collider.renderer.material.color;
				} else {
					surfaceColor = FXManager.LevelSurfaceColor;
				}
				ParticleComp.startColor = surfaceColor;
			}
		}
	}
}
