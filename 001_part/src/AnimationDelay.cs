/*
 * On load, moves the object's default animation clip to a random point, or to the delay value read
 * as a fraction of its length.
 */
using UnityEngine;
using System;

[Serializable]
public class AnimationDelay : MonoBehaviour {
	public float delay;
	public bool randomStart = false;

	public void Awake () {
		if(randomStart)
			animation[""+animation.clip.name].normalizedTime = UnityEngine.Random.Range(0f,1f);
		else
			animation[""+animation.clip.name].normalizedTime = delay;
	}
}
