// Stand-in for the EZGUI package: colour fades on materials and texts, ticked each frame by a hidden animator object.
using UnityEngine;

public abstract class EZAnimation : MonoBehaviour
{
	public enum ANIM_MODE { To, By, FromTo }
	public enum EASING_TYPE { Linear }

	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	static GameObject animator;

	ANIM_MODE mode;
	Color begin, dest, from, to;
	Interpolator interp;
	float duration, delay, elapsed;
	bool started;
	CompletionDelegate startDel, endDel;

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		return Linear;
	}

	static float Linear(float time, float start, float delta, float duration)
	{
		return start + delta * (duration > 0f ? Mathf.Clamp01(time / duration) : 1f);
	}

	protected abstract bool HasTarget { get; }
	protected abstract Color Value { get; set; }

	protected static T Create<T>() where T : EZAnimation
	{
		if (animator == null) animator = new GameObject("EZAnimator");
		return animator.AddComponent<T>();
	}

	protected void Begin(ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		this.mode = mode;
		this.begin = begin;
		this.dest = dest;
		this.interp = interp ?? Linear;
		this.duration = duration;
		this.delay = delay;
		this.startDel = startDel;
		endDel = del;
		if (mode == ANIM_MODE.FromTo) Value = begin;
	}

	public void Update()
	{
		if (!HasTarget)
		{
			Destroy(this);
			return;
		}
		elapsed += Time.deltaTime;
		if (!started)
		{
			if (elapsed < delay) return;
			elapsed -= delay;
			started = true;
			from = mode == ANIM_MODE.FromTo ? begin : Value;
			to = mode == ANIM_MODE.By ? from + dest : dest;
			if (startDel != null) startDel(this);
		}
		float t = Mathf.Min(elapsed, duration);
		Value = new Color(interp(t, from.r, to.r - from.r, duration), interp(t, from.g, to.g - from.g, duration),
			interp(t, from.b, to.b - from.b, duration), interp(t, from.a, to.a - from.a, duration));
		if (elapsed >= duration)
		{
			enabled = false;
			Destroy(this);
			if (endDel != null) endDel(this);
		}
	}
}

public class FadeMaterial : EZAnimation
{
	Material material;

	public static FadeMaterial Do(Material mat, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		FadeMaterial fade = Create<FadeMaterial>();
		fade.material = mat;
		fade.Begin(mode, begin, dest, interp, dur, delay, startDel, del);
		return fade;
	}

	protected override bool HasTarget { get { return material != null; } }
	protected override Color Value { get { return material.color; } set { material.color = value; } }
}

public class FadeText : EZAnimation
{
	SpriteText text;

	public static FadeText Do(SpriteText text, ANIM_MODE mode, Color begin, Color dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{
		FadeText fade = Create<FadeText>();
		fade.text = text;
		fade.Begin(mode, begin, dest, interp, dur, delay, startDel, del);
		return fade;
	}

	protected override bool HasTarget { get { return text != null; } }
	protected override Color Value { get { return text.Color; } set { text.Color = value; } }
}
