using System;
using UnityEngine;

[Serializable]
public class FadeAfterEnable : MonoBehaviour
{
	public float delayBeforeFade = 3f;
	public float fadeTime = 1f;
	public SpriteText[] spriteTexts;
	public Renderer[] renderers;
	private float[] stOrigAlphas;
	private float[] rOrigAlphas;

	/// <summary>
	/// Record each item's starting alpha so the fade starts from it and OnDisable can restore it.
	/// The arrays stay index-aligned with spriteTexts and renderers.
	/// </summary>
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
		// iTween drives a value from 0 to 1 over fadeTime, after delayBeforeFade seconds, and
		// calls FadeOut with it each step.
		iTween.ValueTo(this.gameObject, iTween.Hash(new object[] { "from", 0E+00f, "to", 1E+00f, "time", this.fadeTime, "delay", this.delayBeforeFade, "onupdate", "FadeOut" }));
	}

	public virtual void OnDisable()
	{
		// Stop the tween before restoring so a pending update cannot reapply a faded alpha.
		iTween.Stop(this.gameObject);
		for (int i = 0; i < this.spriteTexts.Length; i++)
		{
			var val = this.stOrigAlphas[i];
			var temp_clr = this.spriteTexts[i].Color;
			var temp_43 = val;
			temp_clr.a = temp_43;
			this.spriteTexts[i].Color = temp_clr;
		}
		for (int i = 0; i < this.renderers.Length; i++)
		{
			var val = this.rOrigAlphas[i];
			var temp_clr = this.renderers[i].material.color;
			var temp_49 = val;
			temp_clr.a = temp_49;
			this.renderers[i].material.color = temp_clr;
		}
	}

	public virtual void FadeOut(float val)
	{
		for (int i = 0; i < this.spriteTexts.Length; i++)
		{
			// At val 0 the alpha is the original one and at 1 it is zero; an original of 0.8 at
			// val 0.5 gives 0.4.
			var val0 = Mathf.Lerp(this.stOrigAlphas[i], 0E+00f, val);
			var temp_clr = this.spriteTexts[i].Color;
			var temp_55 = val0;
			temp_clr.a = temp_55;
			this.spriteTexts[i].Color = temp_clr;
		}
		for (int i = 0; i < this.renderers.Length; i++)
		{
			var val0 = Mathf.Lerp(this.rOrigAlphas[i], 0E+00f, val);
			var temp_clr = this.renderers[i].material.color;
			var temp_61 = val0;
			temp_clr.a = temp_61;
			this.renderers[i].material.color = temp_clr;
		}
	}

	public virtual void Main()
	{
	}
}
