/*
 * Keeps one scene-wide audio controller that scales the inspector-assigned music and effect
 * sources by the volumes saved in PlayerPrefs, plays or stops effects by name, and starts the
 * soundtrack for the current mission type. Awake stores the instance and runs Reinitialize, which
 * writes default volumes when none are saved and then applies the saved ones. Each source's volume
 * as first seen is cached, so every later change multiplies that cached value rather than the
 * current one. AudioSourcePlayer components can also register into separate music, ambient and
 * effects lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class SoundManager : MonoBehaviour
{
	
	/// <summary>
	/// Set in Awake, and a later Awake replaces it; the static methods that check it quietly do
	/// nothing while it is null.
	/// </summary>
	public static SoundManager Instance = null;
	public AudioSource[] surfaceMusic;
	public AudioSource[] hiveMusic;
	public AudioSource[] bossMusic;
	public AudioSource[] garageMusic;

	public AudioSource[] soundFXs;
	
	private AudioSource m_CurrentSound;

    private List<AudioSourcePlayer> m_reg_music = new List<AudioSourcePlayer>();
    private List<AudioSourcePlayer> m_reg_sfx = new List<AudioSourcePlayer>();
    private List<AudioSourcePlayer> m_reg_Ambient = new List<AudioSourcePlayer>();
    /// <summary>
    /// Holds the volume each source had the first time BaseVolume saw it, which is the reference
    /// level that the saved volume multiplies.
    /// </summary>
    private Dictionary<AudioSource, float> m_baseVolumes = new Dictionary<AudioSource, float>();

	/// <summary>
	/// These are round-robin positions for surface and hive tracks; being static, they keep
	/// advancing across scene loads and component instances.
	/// </summary>
	static int SurfaceSoundtrack = 0;
	static int HiveSoundtrack = 0;

	public static AudioSource CurrentSoundtrack{
		get{return Instance.m_CurrentSound;}
	}

	void Awake()
	{
		Instance = this;
		Reinitialize();
	}
	
	/// <summary>
	/// Defaults both volumes to full so that a first run reads 1.0 here and in the getters, rather
	/// than the 0 that PlayerPrefs.GetFloat returns for a missing key.
	/// </summary>
	void VerifyPlayerPrefs()
	{
		if (!PlayerPrefs.HasKey("Settings:MusicVolume"))
		{
			PlayerPrefs.SetFloat("Settings:MusicVolume", 1.0f);
		}
		
		if (!PlayerPrefs.HasKey("Settings:SFXVolume"))
		{
			PlayerPrefs.SetFloat("Settings:SFXVolume", 1.0f);
		}
	}
	
	void InitializeAudioSources()
	{
		float musicVolume = PlayerPrefs.GetFloat("Settings:MusicVolume");
		float sfxVolume = PlayerPrefs.GetFloat("Settings:SFXVolume");
		
		// Applied to each source's own volume as first met, so calling Reinitialize again sets the
		// same volumes.
		UpdateMusicAudioSources(musicVolume);
		UpdateSFXAudioSources(sfxVolume);
	}
	
	void UpdateMusicAudioSources(float newVolume)
	{
		foreach (AudioSource audioSource in surfaceMusic)
		{
			// Scales the source's own volume, so updates do not compound: a source at 0.8
			// updated to 0.5 becomes 0.4, and a later update to 1.0 brings it back to 0.8.
			audioSource.volume = BaseVolume(audioSource) * newVolume;
		}
		foreach (AudioSource audioSource in hiveMusic)
		{
			audioSource.volume = BaseVolume(audioSource) * newVolume;
		}
		foreach (AudioSource audioSource in bossMusic)
		{
			audioSource.volume = BaseVolume(audioSource) * newVolume;
		}
		foreach (AudioSource audioSource in garageMusic)
		{
			audioSource.volume = BaseVolume(audioSource) * newVolume;
		}
	}
	
	/// <summary>
	/// Caches on the first call for each source, so the stored value is whatever volume the source
	/// had at that moment.
	/// </summary>
	float BaseVolume(AudioSource audioSource)
	{
		if (!m_baseVolumes.ContainsKey(audioSource))
		{
			m_baseVolumes[audioSource] = audioSource.volume;
		}
		return m_baseVolumes[audioSource];
	}
	
	void UpdateSFXAudioSources(float newVolume)
	{
		foreach (AudioSource audioSource in soundFXs)
		{
			audioSource.volume = BaseVolume(audioSource) * newVolume;
		}
	}
	
	
	/// <summary>
	/// Mutes everything through the global listener without touching per-source volumes; unpausing
	/// always sets the listener back to 1.0.
	/// </summary>
	public static void PauseAudio(bool isPaused)
	{
		if (isPaused)
		{
			AudioListener.volume = 0f;
		}
		else
		{
			AudioListener.volume = 1f;
		}
	}
	
	public static void Reinitialize()
	{
		if (Instance != null)
		{
			Instance.VerifyPlayerPrefs();
			Instance.InitializeAudioSources();
		}
	}
	
	
	/// <summary>
	/// Saved first, so the value persists even while no SoundManager exists; the next Awake then
	/// applies it.
	/// </summary>
	public static void UpdateMusicVolume(float newVolume)
	{
		PlayerPrefs.SetFloat("Settings:MusicVolume", newVolume);
		if (Instance != null)
		{
			Instance.UpdateMusicAudioSources(newVolume);
		}
		
	}
	
	public static void UpdateSFXVolume(float newVolume)
	{
		PlayerPrefs.SetFloat("Settings:SFXVolume", newVolume);
		if (Instance != null)
		{
			Instance.UpdateSFXAudioSources(newVolume);
		}
	}
	
	public static float GetMusicVolume()
	{
		return PlayerPrefs.GetFloat("Settings:MusicVolume");
	}
	
	public static float GetSFXVolume()
	{
		return PlayerPrefs.GetFloat("Settings:SFXVolume");
	}
	
	/// <summary>
	/// Ambient and any other type fall through to 0.
	/// </summary>
	public static float GetVolume(EAudioType eAudioType)
	{
		switch(eAudioType)
		{
            case EAudioType.MUSIC:
                return GetMusicVolume();
            case EAudioType.SFX:
                return GetSFXVolume();
		}
		
		return 0.0f;
	}


	
	/// <summary>
	/// Matches on the source's GameObject name and uses only the first match; a sound that is
	/// already playing keeps running instead of restarting, and an unknown name does nothing.
	/// </summary>
	public static void PlaySFX(string name)
	{
		if(Instance != null && !string.IsNullOrEmpty(name))
		{
			
			foreach(AudioSource source in Instance.soundFXs)
			{
				if(source.name == name){
					if(!source.isPlaying){
						source.Play();
					}
					return;
				}
			}
		}
	}
	
	public static void StopSFX(string name)
	{
		if(Instance != null && !string.IsNullOrEmpty(name))
		{
			
			foreach(AudioSource source in Instance.soundFXs)
			{
				if(source.name == name){
					if(source.isPlaying){
						source.Stop();
					}
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Mutes every track in the chosen group, then unmutes and plays one, so other tracks in the
	/// group that were already playing carry on silently. Surface and hive tracks cycle in order:
	/// with three surface tracks, successive calls play 0, 1, 2, 0. Boss and garage tracks are
	/// picked at random from 0 to Length-1, and any mission type not listed counts as garage.
	/// </summary>
	public static void SelectSoundtrack(){
		print (GUIControllerGarage.GameType);
		if(GUIControllerGarage.GameType == MissionType.REGULAR_SURFACE || GUIControllerGarage.GameType == MissionType.SURVIVE_SURFACE){
			Debug.Log ("Selecting Surface Music");
			foreach(AudioSource source in Instance.surfaceMusic){
				source.mute = true;
			}
			print(SurfaceSoundtrack);
			Instance.surfaceMusic[SurfaceSoundtrack].mute = false;
			Instance.surfaceMusic[SurfaceSoundtrack].Play();
			Instance.m_CurrentSound = Instance.surfaceMusic[SurfaceSoundtrack];
			SurfaceSoundtrack ++;
			if(SurfaceSoundtrack > Instance.surfaceMusic.Length-1){
				SurfaceSoundtrack = 0;
			}
		}
		else if(GUIControllerGarage.GameType == MissionType.REGULAR_HIVE || GUIControllerGarage.GameType == MissionType.SURVIVE_HIVE){
			Debug.Log ("Selecting Hive Music");
			foreach(AudioSource source in Instance.hiveMusic){
				source.mute = true;
			}
			print(HiveSoundtrack);
            Instance.hiveMusic[HiveSoundtrack].mute = false;
			Instance.hiveMusic[HiveSoundtrack].Play();
            Instance.m_CurrentSound = Instance.hiveMusic[HiveSoundtrack];
            HiveSoundtrack ++;
            if(HiveSoundtrack > Instance.hiveMusic.Length-1){
                HiveSoundtrack = 0;
            } 
		}
		else if(GUIControllerGarage.GameType == MissionType.BOSS){
			Debug.Log ("Selecting Boss music");
			int selector = Random.Range(0, Instance.bossMusic.Length);
			foreach(AudioSource source in Instance.bossMusic){
				source.mute = true;
			}
			Instance.bossMusic[selector].mute = false;
			Instance.bossMusic[selector].Play();
			Instance.m_CurrentSound = Instance.bossMusic[selector];
		}
		else{
			Debug.Log ("Selecting Garage music");
			int selector = Random.Range(0, Instance.garageMusic.Length);
			foreach(AudioSource source in Instance.garageMusic){
				source.mute = true;
			}
			Instance.garageMusic[selector].mute = false;
			Instance.garageMusic[selector].Play();
			Instance.m_CurrentSound = Instance.garageMusic[selector];
		}
	}

    /// <summary>
    /// Anything that is neither MUSIC nor AMBIENT goes to the effects list. UnRegisterPlayer picks
    /// the list the same way, so a player's eAudioType must stay the same until then; Add accepts
    /// the same player twice, and each Remove drops one entry.
    /// </summary>
    public static void RegisterPlayer(AudioSourcePlayer newPlayer)
    {
        if (Instance == null)
        {
            return;
        }

        if (newPlayer.eAudioType == EAudioType.MUSIC)
        {
            Instance.m_reg_music.Add(newPlayer);
        }
        else if (newPlayer.eAudioType == EAudioType.AMBIENT)
        {
            Instance.m_reg_Ambient.Add(newPlayer);
        }
        else
        {
            Instance.m_reg_sfx.Add(newPlayer);
        }
    }

    public static void UnRegisterPlayer(AudioSourcePlayer deadPlayer)
    {
        if (Instance == null)
        {
            return;
        }

        if (deadPlayer.eAudioType == EAudioType.MUSIC)
        {
            Instance.m_reg_music.Remove(deadPlayer);
        }
        else if (deadPlayer.eAudioType == EAudioType.AMBIENT)
        {
            Instance.m_reg_Ambient.Remove(deadPlayer);
        }
        else
        {
            Instance.m_reg_sfx.Remove(deadPlayer);
        }
    }
}
