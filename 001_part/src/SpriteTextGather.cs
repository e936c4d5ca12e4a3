/*
 * Shows a floating text that fades between a pair of colors and drifts by distance over duration
 * seconds, then destroys itself. Start sets the text and colors, optionally lines the text up with
 * the camera, and starts the fade, the move and the timed destroy together.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteTextGather : MonoBehaviour
{
	public SpriteText text;

	public string textString;

	public GatherColor textColor;

	/// <summary>
	/// Filled only by SetColor. For a textColor other than BLUE or PINK, both stay at their default
	/// of transparent black.
	/// </summary>
	private Color startColor;

	private Color endColor;

	public float duration;

	public Vector3 distance;

	public iTween.EaseType EaseType;

	public bool lookAtCamera;

	[Header("Blue")]
	public Color bStartColor;

	public Color bEndColor;

	[Header("Pink")]
	public Color pStartColor;

	public Color pEndColor;

	public SpriteTextGather()
	{
		duration = 2f;
		lookAtCamera = true;
	}

	public virtual void Start()
	{
		text.Text = textString;
		SetColor();
		if (lookAtCamera)
		{
			transform.forward = Camera.main.transform.forward;
		}
		// The end point is computed once, from the position at start.
		Vector3 position = transform.position + distance;
		FadeText.Do(text, EZAnimation.ANIM_MODE.By, startColor, endColor, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), duration, 0f, null, null);
		iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", duration, "islocal", true, "easetype", EaseType));
		// The destroy is timed to the same duration, so the object goes away as the fade and the
		// move finish.
		UnityEngine.Object.Destroy(gameObject, duration);
	}

	private void SetColor()
	{
		GatherColor gatherColor = textColor;
		if (gatherColor == GatherColor.BLUE)
		{
			startColor = bStartColor;
			endColor = bEndColor;
		}
		else if (gatherColor == GatherColor.PINK)
		{
			startColor = pStartColor;
			endColor = pEndColor;
		}
	}
}
