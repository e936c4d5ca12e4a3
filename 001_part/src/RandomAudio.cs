/*
 * Plays the attached audio clip at random intervals of minTime to maxTime seconds.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Rewired;

[Serializable]
public class RandomAudio : MonoBehaviour {
	
	public float minTime = 1f;
	
	
	public float maxTime = 10f;
	
	private float nextPlay;
	
	public virtual void Start() {
		// The first value is used as an absolute time, so it is counted from the start of the game
		// and not from this object's Start.
		nextPlay = UnityEngine.Random.Range(minTime, maxTime);
	}
	
	public virtual void Update() {
		if (!(Time.time <= nextPlay)) {
			nextPlay = Time.time + UnityEngine.Random.Range(minTime, maxTime);
			// If the source is still playing, this turn is skipped, but the next time has already
			// been scheduled.
			if (!audio.isPlaying ) {
				audio.PlayOneShot(audio.clip);
			}
		}
	}
}
