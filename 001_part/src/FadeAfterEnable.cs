/*
 * Fades a set of sprite texts and renderers to transparent a fixed time after the object is
 * enabled, and restores them when it is disabled. Awake records each item's starting alpha.
 * OnEnable starts an iTween value tween from 0 to 1, which calls FadeOut by name with the current
 * value. OnDisable stops the tween and puts the recorded alphas back, so the next enable fades
 * from the same starting point.
 */
using System;
using UnityEngine;

[Serializable]
public class FadeAfterEnable : MonoBehaviour
{
	public float delayBeforeFade = 3f;
	public float fadeTime = 1f;
	public SpriteText[] spriteTexts;
	public Renderer[] renderers;
	/// <summary>
	/// One entry per element of spriteTexts and renderers, by the same index. These are read in
	/// Awake, so later fades start from the authored alpha and not from a value that is already
	/// partly faded.
	/// </summary>
	private float[] stOrigAlphas;
	private float[] rOrigAlphas;

	public virtual void Awake()
	{
		this.stOrigAlphas = new float[this.spriteTexts.Length];
		for (int i = 0; i < this.spriteTexts.Length; i++)
		{
			this.stOrigAlphas[i] = this.spriteTexts[i].Color.a;
		}
		this.rOrigAlphas = new float[this.renderers.Length];
		for (int i = 0; i < this.renderers.Length; i++)
		{
			this.rOrigAlphas[i] = this.renderers[i].material.color.a;
		}
	}

	public virtual void OnEnable()
	{
		iTween.ValueTo(this.gameObject, iTween.Hash(new object[] { "from", 0E+00f, "to", 1E+00f, "time", this.fadeTime, "delay", this.delayBeforeFade, "onupdate", "FadeOut" }));
	}

	public virtual void OnDisable()
	{
		// The tween is stopped first so that a late FadeOut callback cannot overwrite the restored
		// alphas.
		iTween.Stop(this.gameObject);
		for (int i = 0; i < this.spriteTexts.Length; i++)
		{
			var origAlpha = this.stOrigAlphas[i];
			var color = this.spriteTexts[i].Color;
			color.a = origAlpha;
			this.spriteTexts[i].Color = color;
		}
		for (int i = 0; i < this.renderers.Length; i++)
		{
			var origAlpha = this.rOrigAlphas[i];
			var color = this.renderers[i].material.color;
			color.a = origAlpha;
			this.renderers[i].material.color = color;
		}
	}

	public virtual void FadeOut(float val)
	{
		for (int i = 0; i < this.spriteTexts.Length; i++)
		{
			// The alpha runs from the recorded value down to zero as val goes from 0 to 1. For
			// example, an original alpha of 0.8 at val 0.5 gives 0.4.
			var alpha = Mathf.Lerp(this.stOrigAlphas[i], 0E+00f, val);
			var color = this.spriteTexts[i].Color;
			color.a = alpha;
			this.spriteTexts[i].Color = color;
		}
		for (int i = 0; i < this.renderers.Length; i++)
		{
			var alpha = Mathf.Lerp(this.rOrigAlphas[i], 0E+00f, val);
			var color = this.renderers[i].material.color;
			color.a = alpha;
			this.renderers[i].material.color = color;
		}
	}

	public virtual void Main()
	{
	}
}
