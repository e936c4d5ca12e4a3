/*
 * Fades an audio source in after a delay: Start picks the target volume, silences the
 * AudioSourcePlayer, waits Delay seconds, starts playback and hands an iTween value tween to
 * UpdateVolume. If there is no AudioSourcePlayer on the same object, the object is destroyed
 * instead.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Audio_FadeIn : MonoBehaviour
{
	public EAudioType eAudioType = EAudioType.MUSIC;

	public bool useInitialVolume;

	public float TargetVolume = 0.5f;

	public float FadeLength = 1f;

	public float Delay = 2f;

	private float m_fadeToVolume;

	private AudioSourcePlayer player;

	public virtual System.Collections.IEnumerator Start()
	{
		if (useInitialVolume)
		{
			m_fadeToVolume = audio.volume;
		}
		else
		{
			m_fadeToVolume = TargetVolume;
		}
		player = GetComponent<AudioSourcePlayer>();
		if (!player)
		{
			UnityEngine.Object.Destroy(gameObject);
			yield break;
		}
		player.volume = 0f;
		yield return new WaitForSeconds(Delay);
		player.Play();
		// iTween calls UpdateVolume by name on this object with each value from 0 up to
		// m_fadeToVolume over FadeLength seconds.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", m_fadeToVolume, "time", FadeLength, "onupdate", "UpdateVolume"));
	}

	public virtual void UpdateVolume(float value)
	{
		player.volume = value;
	}
}
