/*
 * Plays one clip picked at random from Clip through Audio, then destroys this object when that
 * clip's length has elapsed.
 */
using System;
using UnityEngine;

[Serializable]
public class OneShotAudio : MonoBehaviour
{
	public AudioSourcePlayer Audio;
	public AudioClip[] Clip;

	public virtual void Start()
	{
		Audio.clip = Clip[UnityEngine.Random.Range(0, Clip.Length)];
		Audio.Play();
		UnityEngine.Object.Destroy(this.gameObject, Audio.clip.length);
	}

	public virtual void Main()
	{
	}
}
