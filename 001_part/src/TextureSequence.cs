/*
 * Swaps the renderer's main texture every Speed seconds, either stepping through TextureArray in
 * order or picking an index at random.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Rewired;

[Serializable]
public class TextureSequence : MonoBehaviour {
	
	public float Speed = 0.075f;
	
	
	public Texture2D[] TextureArray;
	
	
	public bool Randomize;
	
	private float nextImageTime;
	
	private int index;
	
	private int oldIndex;
	
	public virtual void Start() {
		nextImageTime = 0;
		// The starting index is random even in sequential mode, so copies of this object start out
		// of step.
		index = UnityEngine.Random.Range(0, Extensions.get_length(TextureArray));
	}
	
	public virtual void Update() {
		if (!(Time.time <= nextImageTime)) {
			nextImageTime = Time.time + Speed;
			if (Randomize) {
				index = UnityEngine.Random.Range(0, Extensions.get_length(TextureArray));
			} else {
				index++;
				if (index > Extensions.get_length(TextureArray) - 1) {
					index = 0;
				}
			}
			// A repeated index is bumped to the next one and wraps at the end, so with 4 textures
			// a repeat of 3 becomes 0. With a single texture it wraps back to the same index.
			if (index == oldIndex) {
				index++;
				if (index > Extensions.get_length(TextureArray) - 1) {
					index = 0;
				}
			}
			renderer.material.mainTexture = TextureArray[index];
			oldIndex = index;
		}
	}
}
