/*
 * Unless the player is already dead at start, runs a linear FadeMaterial animation on this
 * object's material from StartColor to EndColor after Delay. The object is destroyed one second
 * after the fade should end.
 */
using System;
using UnityEngine;

[Serializable]
public class HitFlash : MonoBehaviour
{
	public Color StartColor;
	public Color EndColor;
	public float Duration;
	public float Delay;

	public virtual void Start()
	{
		if (!GameController.IsPlayerDead)
		{
			FadeMaterial.Do(this.gameObject.renderer.material, EZAnimation.ANIM_MODE.By, StartColor, EndColor, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), Duration, Delay, null, null);
			UnityEngine.Object.Destroy(this.gameObject, Duration + Delay + 1);
		}
	}

	public virtual void Main()
	{
	}
}
