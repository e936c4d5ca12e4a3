using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands the screen touches to the mission input managers' Left/Right Start/Update/EndTouch. A
/// finger belongs to the half of the screen it went down on until it lifts: the left half moves,
/// the right half looks, and lifting the right finger also releases the fire buttons.
/// </summary>
public static class TouchHalves
{
	private static Dictionary<int, bool> onLeft = new Dictionary<int, bool>();
	
	public static void Route(params Component[] managers)
	{
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
				onLeft[touch.fingerId] = touch.position.x < Screen.width / 2f;
			bool left;
			if(!onLeft.TryGetValue(touch.fingerId, out left))
				continue;
			bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			string handler = (left? "Left" : "Right") + (touch.phase == TouchPhase.Began? "StartTouch" : ended? "EndTouch" : "UpdateTouch");
			foreach(Component manager in managers)
				if(manager != null)
					manager.SendMessage(handler, touch.position, SendMessageOptions.DontRequireReceiver);
			if(ended)
				onLeft.Remove(touch.fingerId);
		}
	}
}
