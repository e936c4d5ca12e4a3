// Stand-in for the analytics heatmap package: events are sent nowhere.
using UnityEngine;

namespace UnityAnalyticsHeatmap
{
	public static class HeatmapEvent
	{
		public static void Send(string eventName, Vector3 position, float time)
		{
		}
	}
}
