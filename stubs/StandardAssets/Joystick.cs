// Stand-in for the standard assets Joystick: an on-screen touch pad read from touches or the mouse.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Rect touchZone;
	public Vector2 position;
	bool fingerDown;

	public bool IsFingerDown()
	{
		return fingerDown;
	}

	// A touch (or, with no touches, the held left mouse button) inside touchZone, in screen pixels, sets position in -1..1.
	void Update()
	{
		fingerDown = false;
		position = Vector2.zero;
		for (int i = 0; i < Input.touchCount; i++)
			if (Take(Input.GetTouch(i).position)) return;
		if (Input.touchCount == 0 && Input.GetMouseButton(0)) Take(Input.mousePosition);
	}

	bool Take(Vector2 point)
	{
		if (!touchZone.Contains(point)) return false;
		fingerDown = true;
		position = new Vector2(
			Mathf.Clamp((point.x - touchZone.center.x) / (touchZone.width * 0.5f), -1f, 1f),
			Mathf.Clamp((point.y - touchZone.center.y) / (touchZone.height * 0.5f), -1f, 1f));
		return true;
	}
}
