/*
 * Plays or stops this object's AudioSource on request.
 */
using UnityEngine;

public class SoundtrackHelper : MonoBehaviour {
	
	public void PlaySoundtrack()
	{
	   audio.Play();
	}
	
	public void StopSoundtrack()
	{
	   audio.Stop();
	}
}
