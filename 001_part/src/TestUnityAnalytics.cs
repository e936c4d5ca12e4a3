/*
 * Sends one heatmap event at startup with this object's position and the current time.
 */
using UnityEngine;
using System;

[Serializable]
public class TestUnityAnalytics : MonoBehaviour {
	public void Start () {
		UnityAnalyticsHeatmap.HeatmapEvent.Send("Hovercraft Movement", transform.position, Time.time);
	}
}
