/*
 * Tints a set of renderers to match the baked lightmap colour under this object. Every UpdateRate
 * seconds, while it is within Range of the player, it raycasts down and reads the lightmap texel
 * at the hit. Each frame it eases the shown colour toward that sample and writes it to each
 * renderer's _Color. All of this runs only when DevicePrefs.Quality is "HIGH".
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Rewired;

[Serializable]
public class RaycastLightmap : MonoBehaviour {
	
	[NonSerialized]
	public static Color ModColor = Color.white;
	
	
	public LayerMask layerMask;
	
	
	public Renderer[] renderers;
	
	
	public float UpdateRate = 0.3f;
	
	
	public float Range = 250f;
	
	private float NextUpdate;
	
	
	public Color finalColor = Color.gray;
	
	
	public Color matColor = Color.gray;
	
	
	public bool raycasting = true;
	
	public virtual void Awake() {
		if (DevicePrefs.Quality == "HIGH") {
			raycasting = true;
		} else {
			raycasting = false;
		}
		matColor = Color.gray;
		NextUpdate = 0;
	}
	
	public virtual void Update() {
		if (raycasting) {
			if (Time.time > NextUpdate) {
				NextUpdate = Time.time + UpdateRate;
				if (!(Vector3.Distance(transform.position, PlayerOsiris.transform.position) >= Range)) {
					SampleLightMap();
				}
			}
			// At 60 fps the factor is about 0.17, so the shown colour settles on a new sample
			// within a fraction of a second.
			matColor = Color.Lerp(matColor, finalColor, Time.deltaTime * 10);
			SetColors();
		}
	}
	
	public virtual void SampleLightMap() {
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 position = transform.position;
		// Starting 5 units up lets the ray find ground lying up to 5 units above the pivot.
		position.y += 5;
		if (UnityEngine.Physics.Raycast(position, Vector3.down, out hitInfo, Mathf.Infinity, layerMask.value)) {
			Renderer renderer = hitInfo.collider.renderer;
			if (!(renderer == null)) {
				// Indices above 250 and -1 are skipped, which leaves finalColor at its last
				// sample.
				if (!(renderer.lightmapIndex > 250)) {
					if (renderer.lightmapIndex != -1) {
						// The far lightmap is sampled bilinearly at the hit's lightmap UV.
						Texture2D lightmap = UnityEngine.LightmapSettings.lightmaps[renderer.lightmapIndex].lightmapFar;
						Vector2 lightmapCoord = hitInfo.lightmapCoord;
						finalColor = lightmap.GetPixelBilinear(lightmapCoord.x, lightmapCoord.y);
					}
				}
			}
		}
	}
	
	public virtual void SetColors() {
		for (int i = 0; i < renderers.Length; i++) {
			renderers[i].material.SetColor("_Color", matColor);
		}
	}
}
