/*
 * Fades the scene's SoundController on when a collider enters this trigger and off when it leaves,
 * over fadeTime seconds.
 */
using System;
using UnityScript.Lang;

[System.Serializable]
public class SoundToggler : UnityEngine.MonoBehaviour {
	public float fadeTime;
	private SoundController soundScript;

    public SoundToggler() {
        fadeTime = 1f;
    }

    public virtual void Start() {
        // Finds the first SoundController in the scene; the trigger handlers expect one to exist.
        soundScript = (SoundController)UnityEngine.Object.FindObjectOfType(typeof(SoundController));
    }
    
    public virtual void OnTriggerEnter() {
        StartCoroutine(soundScript.ControlSound(true, fadeTime));
    }
    
    public virtual void OnTriggerExit() {
        StartCoroutine(soundScript.ControlSound(false, fadeTime));
    }
    
}
