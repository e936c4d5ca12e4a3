/*
 * Blends the colour of a SpriteText, a UISlider, or both on the same object between colorStart and
 * colorEnd while pulseActive is set. Both components use the same ping-pong phase.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Rewired;

[Serializable]
public class PulseEZGUIColor : MonoBehaviour {
	
	public Color colorStart = Color.white;
	
	
	public Color colorEnd = Color.grey;
	
	
	public float duration = 1f;
	
	
	public bool pulseActive = true;
	
	private SpriteText text;
	
	private UISlider slider;
	
	public virtual void Start() {
		// Either component is optional; a missing one stays null and Update skips it.
		if ((bool)gameObject.GetComponent(typeof(SpriteText))) {
			text = (SpriteText)gameObject.GetComponent(typeof(SpriteText));
			text.Color = colorEnd;
		}
		if ((bool)gameObject.GetComponent(typeof(UISlider))) {
			slider = (UISlider)gameObject.GetComponent(typeof(UISlider));
			slider.Color = colorEnd;
		}
	}
	
	public virtual void Update() {
		if (pulseActive) {
			// The phase follows Time.time directly, so every instance with the same duration
			// pulses in step. Deactivating leaves the last colour in place.
			float phase = Mathf.PingPong(Time.time, duration) / duration;
			Color color = Color.Lerp(colorStart, colorEnd, phase);
			if (text) {
				text.Color = color;
			}
			if (slider) {
				slider.Color = color;
			}
		}
	}
	
	public virtual void ActivatePulse() {
		pulseActive = true;
	}
	
	public virtual void DeactivatePulse() {
		pulseActive = false;
	}
}
