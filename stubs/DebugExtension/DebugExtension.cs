// Stand-in for the DebugExtension package: debug drawing helpers that draw nothing.
using UnityEngine;

public static class DebugExtension
{
	public static void DrawCircle(Vector3 position, Vector3 up, Color color, float radius)
	{
	}

	public static void DebugArrow(Vector3 position, Vector3 direction, Color color, float duration = 0f, bool depthTest = true)
	{
	}
}
