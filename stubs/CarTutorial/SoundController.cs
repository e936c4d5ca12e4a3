// Stand-in for the Unity car tutorial scripts: the Car component and its SoundController's crash and engine sounds.
using System.Collections;
using UnityEngine;

public class Car : MonoBehaviour
{
}

public class SoundController : MonoBehaviour
{
	public AudioSource crashSource;
	public AudioSource engineSource;

	public IEnumerator Crash(float volumeFactor)
	{
		if (crashSource != null)
		{
			crashSource.volume = volumeFactor;
			crashSource.Play();
		}
		yield break;
	}

	// Fades the engine sound in (starting it) or out (stopping it at the end) over fadeTime.
	public IEnumerator ControlSound(bool play, float fadeTime)
	{
		if (engineSource == null) yield break;
		if (play && !engineSource.isPlaying) engineSource.Play();
		float start = engineSource.volume, end = play ? 1f : 0f, t = 0f;
		while (t < fadeTime)
		{
			t += Time.deltaTime;
			engineSource.volume = Mathf.Lerp(start, end, t / fadeTime);
			yield return null;
		}
		engineSource.volume = end;
		if (!play) engineSource.Stop();
	}
}
