// Stand-in for NGUI's TweenColor: plays between its two colours over time, onto the object's renderer if it has one.
using UnityEngine;

public class TweenColor : MonoBehaviour
{
	public Color from = Color.white;
	public Color to = Color.white;
	public float duration = 1f;
	public Color value = Color.white;
	float factor;
	int direction;

	public void PlayForward()
	{
		direction = 1;
	}

	public void PlayReverse()
	{
		direction = -1;
	}

	void Update()
	{
		if (direction == 0) return;
		factor = Mathf.Clamp01(factor + direction * (duration > 0f ? Time.deltaTime / duration : 1f));
		value = Color.Lerp(from, to, factor);
		Renderer target = GetComponent<Renderer>();
		if (target != null) target.material.color = value;
		if (factor == (direction > 0 ? 1f : 0f)) direction = 0;
	}
}
