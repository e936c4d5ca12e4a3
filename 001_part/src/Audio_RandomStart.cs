/*
 * Starts the attached audio clip at a random playback position between zero and the clip's length.
 */
using System;
using UnityEngine;

[Serializable]
public class Audio_RandomStart : MonoBehaviour
{
	public virtual void Start()
	{
		audio.time = UnityEngine.Random.Range(0f, audio.clip.length);
	}
}
