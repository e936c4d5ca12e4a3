// Stand-in for the analytics heatmap package: records the events sent instead of uploading them.
using System.Collections.Generic;
using UnityEngine;

namespace UnityAnalyticsFoo
{
	public static class HeatmapEvent
	{
		public struct Record
		{
			public string name;
			public Vector3 position;
			public float time;
		}

		public static readonly List<Record> Sent = new List<Record>();

		public static void Send(string eventName, Vector3 position, float time)
		{
			Sent.Add(new Record { name = eventName, position = position, time = time });
		}
	}
}
