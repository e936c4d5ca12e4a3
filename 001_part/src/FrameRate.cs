/*
 * Averages the frame rate, scaled by timeScale, over each updateInterval and writes the result to
 * Display with two decimals.
 */
using System;
using UnityEngine;
using Rewired;

[Serializable]
public class FrameRate : MonoBehaviour {
	
	public TextMesh Display;
	
	
	public float updateInterval = 0.5f;
	
	private float accum;
	
	private int frames;
	
	private float timeleft;
	
	public virtual void Awake() {
	}
	
	public virtual void Start() {
		timeleft = updateInterval;
	}
	
	public virtual void Update() {
		timeleft -= Time.deltaTime;
		// With timeScale 1 and 0.02 s frames this adds 50, so each frame contributes its own
		// instantaneous rate to the average.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		// When the interval runs out the average is shown and the counters restart, so each
		// reading covers only the latest interval.
		if (!(timeleft > 0)) {
			Display.text = string.Empty + (accum / frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
}
