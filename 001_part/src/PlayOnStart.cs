/*
 * Fades this object's audio in from silence to its starting volume over fadeInTime, with pitch 1.
 */
using UnityEngine;

[System.Serializable]
public class PlayOnStart : MonoBehaviour {

	public float fadeInTime = 0.5f;

	private AudioSource m_audioSource = null;
	private float m_fullVolume;

	public void Start () {
		m_audioSource = gameObject.GetComponent<AudioSource>();
		m_fullVolume = m_audioSource.volume;
		m_audioSource.volume = 0;
		iTween.AudioTo(gameObject, m_fullVolume, 1f, fadeInTime);
	}
}
