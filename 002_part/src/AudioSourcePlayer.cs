/*
 * Wraps the sibling AudioSource so its volume follows a per-type level from SoundManager and a
 * pause dimming. m_fullVolume holds the unscaled level, and the Play paths, the pause setter and
 * the volume setter write the scaled value to the source. The player registers with SoundManager
 * in Start and unregisters in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourcePlayer : MonoBehaviour
{
    public EAudioType eAudioType = EAudioType.SFX;

    bool m_isPaused = false;
    float m_fullVolume = 1.0f;
    AudioSource m_audioSource;

    public float volume
    {
        get { return m_fullVolume; }
        set { m_fullVolume = value; m_audioSource.volume = GetAdjustedVolume(); }
    }

    public float pitch
    {
        get { return m_audioSource.pitch; }
        set { m_audioSource.pitch = value; }
    }

    public bool loop
    {
        get { return m_audioSource.loop; }
        set { m_audioSource.loop = value; }
    }

    public AudioRolloffMode rolloffMode
    {
        get { return m_audioSource.rolloffMode; }
        set { m_audioSource.rolloffMode = value; }
    }

    public bool isPlaying
    {
        get { return m_audioSource.isPlaying; }
    }

    public AudioClip clip
    {
        get { return m_audioSource.clip; }
        set { m_audioSource.clip = value; }
    }
	
    void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();

        // Captures the inspector volume before any scaling, so later adjustments multiply this
        // base level instead of compounding on an already scaled one.
        m_fullVolume = m_audioSource.volume;

        // A play-on-awake source starts without Play being called, so it gets its scaled volume
        // here.
        if(m_audioSource.playOnAwake)
            m_audioSource.volume = GetAdjustedVolume();
    }

    void Start()
    {
        SoundManager.RegisterPlayer(this);
    }

    void OnDestroy()
    {
        SoundManager.UnRegisterPlayer(this);
    }
    
    float GetVolume()
    {
        return SoundManager.GetVolume(eAudioType);
    }

    /// <summary>
    /// Ambient sounds skip the type volume, and pausing cuts the result to a tenth: full volume
    /// 0.8, type volume 0.5 and paused gives 0.8 * 0.5 * 0.1 = 0.04.
    /// </summary>
    float GetAdjustedVolume()
    {
        if (eAudioType == EAudioType.AMBIENT)
        {
            return m_fullVolume * (m_isPaused ? 0.1f : 1.0f);
        }
        else
        {
            return m_fullVolume * GetVolume() * (m_isPaused ? 0.1f : 1.0f);
        }
    }

    public void SetPaused(bool value)
    {
        m_isPaused = value;
        m_audioSource.volume = GetAdjustedVolume();
    }

    public void Play()
    {
        m_audioSource.volume = GetAdjustedVolume();
        m_audioSource.Play();
    }

    public void PlayOneShot(AudioClip clip, float volumeScale)
    {
        // One-shot volume is the type volume times volumeScale; neither m_fullVolume nor the pause
        // factor applies.
        m_audioSource.PlayOneShot(clip, GetVolume() * volumeScale);
    }

    public void PlayOneShot(AudioClip clip)
    {
        m_audioSource.PlayOneShot(clip, GetVolume());
    }

    public void PlayDelayed(float delay)
    {
        m_audioSource.volume = GetAdjustedVolume();
        m_audioSource.PlayDelayed(delay);
    }

    public void Stop()
    {
        m_audioSource.Stop();
    }


}
