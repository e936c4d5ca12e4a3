/*
 * Pulses a renderer's material colour between colorStart and colorEnd over duration. It either
 * blends smoothly or switches in steps, and the steps change the colour or toggle the renderer's
 * visibility. Other code can turn the pulse on or off, which restarts its phase, or switch it to a
 * faster stepped alert mode. With alwaysPulse set, the pulse starts at Start and ignores requests
 * to stop.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Rewired;

[Serializable]
public class PulseColor : MonoBehaviour {
	
	public Color colorStart = Color.white;
	
	
	public Color colorEnd = Color.grey;
	
	
	public float duration = 1f;
	
	
	public bool StepStyle;
	
	
	public float dutyCycle = 0.5f;
	
	
	public bool onRenderer;
	
	
	public bool PulseActive = true;
	
	
	public bool alwaysPulse;
	
	private float startTime;
	
	public virtual void Start() {
		renderer.material.color = colorEnd;
		startTime = Time.time;
		if (alwaysPulse) {
			SetPulseToOn();
		}
	}
	
	public virtual void Update() {
		if (PulseActive) {
			// PingPong runs 0 to duration and back, so phase goes 0 to 1 to 0. With duration 2, 1.5
			// s in gives 0.75 and 2.5 s in gives 0.75.
			float phase = Mathf.PingPong(Time.time - startTime, duration) / duration;
			if (!StepStyle) {
				renderer.material.color = Color.Lerp(colorStart, colorEnd, phase);
			} else if (onRenderer) {
				// In step mode a phase at or below dutyCycle counts as on; with dutyCycle 0.5 the
				// renderer is visible during the half of each sweep nearest phase 0.
				if (!(phase > dutyCycle)) {
					renderer.enabled = true;
				} else {
					renderer.enabled = false;
				}
			} else {
				// The colour version uses the same rule, showing colorEnd while on and colorStart
				// while off.
				if (!(phase > dutyCycle)) {
					renderer.material.color = colorEnd;
				} else {
					renderer.material.color = colorStart;
				}
			}
		}
	}
	
	public virtual void SetStep(bool style) {
		StepStyle = style;
	}
	
	public virtual void SetColorEnd(Color NewColor) {
		colorEnd = NewColor;
	}
	
	public virtual void SetColorStart(Color NewColor) {
		colorStart = NewColor;
	}
	
	public virtual void SetDuraction(float newDuraction) {
		duration = newDuraction;
	}
	
	/// <summary>
	/// Acts only when the pulse or component is off, so repeated calls do not restart the phase.
	/// </summary>
	public virtual void SetPulseToOn() {
		if (!PulseActive || !enabled) {
			PulseActive = true;
			startTime = Time.time;
			enabled = true;
			
		}
	}
	
	public virtual void SetPulseToOff() {
		if (!alwaysPulse) {
			if (PulseActive || enabled) {
				PulseActive = false;
				// Stopping leaves the material at colorStart rather than at the colour of the
				// current phase.
				renderer.material.color = colorStart;
				enabled = false;
				
			}
		}
	}
	
	public virtual void AlertMode() {
		// Each call shortens the period again, so two calls take a duration of 1 down to 0.04.
		duration *= 0.2f;
		StepStyle = true;
		PulseActive = true;
	}
	
}
