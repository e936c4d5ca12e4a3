// Stand-in for the iTween package: tweens that run as components on their target and report back by message.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
		easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
		easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
		easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	string kind;
	Hashtable args;
	string ease;
	float time, delay, elapsed;
	bool ignoreTimeScale, started, stopped, local;
	Vector3 fromV, toV;
	float fromF, toF, fromPitch, toPitch;
	Material[] materials;
	float[] fromAlphas;
	AudioSource source;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd trailing argument is dropped silently; iTween's Hash logs an error and returns
		// null instead.
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, "scale", Hash("scale", scale, "time", time)); }
	public static void ScaleBy(GameObject target, Vector3 amount, float time) { Launch(target, "scaleby", Hash("amount", amount, "time", time)); }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, "punchscale", Hash("amount", amount, "time", time)); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, "fade", Hash("alpha", alpha, "time", time)); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
	public static void AudioTo(GameObject target, float volume, float pitch, float time) { Launch(target, "audio", Hash("volume", volume, "pitch", pitch, "time", time)); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, "audio", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Halt();
	}

	// A new tween replaces a running one of the same kind on the same object (value tweens run side by side).
	static void Launch(GameObject target, string kind, Hashtable args)
	{
		if (target == null) return;
		if (kind != "value")
			foreach (iTween old in target.GetComponents<iTween>())
				if (old.kind == kind) old.Halt();
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = args.ContainsKey("time") ? F(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? F(args["delay"]) : 0f;
		tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.ease = args.ContainsKey("easetype") ? args["easetype"].ToString() : "easeOutExpo";
	}

	static float F(object value)
	{
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	void Halt()
	{
		if (stopped) return;
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped) return;
		float dt = ignoreTimeScale ? EngineHost.FrameDelta : Time.deltaTime;
		if (!started)
		{
			delay -= dt;
			if (delay > 0f) return;
			started = true;
			Begin();
			Send("onstart", null, gameObject);
		}
		elapsed += dt;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(p, Ease(ease, p));
		if (p >= 1f)
		{
			Halt();
			Send("oncomplete", null, args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject);
		}
	}

	void Begin()
	{
		switch (kind)
		{
			case "move":
				local = args.ContainsKey("islocal") && (bool)args["islocal"];
				fromV = local ? transform.localPosition : transform.position;
				toV = (Vector3)args["position"];
				break;
			case "scale":
				fromV = transform.localScale;
				toV = (Vector3)args["scale"];
				break;
			case "scaleby":
				fromV = transform.localScale;
				Vector3 by = (Vector3)args["amount"];
				toV = new Vector3(fromV.x * by.x, fromV.y * by.y, fromV.z * by.z);
				break;
			case "punchscale":
				fromV = transform.localScale;
				toV = (Vector3)args["amount"];
				break;
			case "fade":
				Renderer[] renderers = GetComponentsInChildren<Renderer>();
				materials = new Material[renderers.Length];
				fromAlphas = new float[renderers.Length];
				for (int i = 0; i < renderers.Length; i++)
				{
					materials[i] = renderers[i].material;
					fromAlphas[i] = materials[i].color.a;
				}
				toF = args.ContainsKey("alpha") ? F(args["alpha"]) : args.ContainsKey("amount") ? F(args["amount"]) : float.NaN;
				break;
			case "audio":
				source = GetComponent<AudioSource>();
				if (source == null) break;
				fromF = source.volume;
				toF = args.ContainsKey("volume") ? F(args["volume"]) : fromF;
				fromPitch = source.pitch;
				toPitch = args.ContainsKey("pitch") ? F(args["pitch"]) : fromPitch;
				break;
			case "value":
				fromF = F(args["from"]);
				toF = F(args["to"]);
				break;
		}
	}

	void Apply(float p, float e)
	{
		switch (kind)
		{
			case "move":
				Vector3 position = fromV + (toV - fromV) * e;
				if (local) transform.localPosition = position;
				else transform.position = position;
				break;
			case "scale":
			case "scaleby":
				transform.localScale = fromV + (toV - fromV) * e;
				break;
			case "punchscale":
				// Three sine cycles whose height falls linearly with 1 - p; iTween's punch curve
				// decays exponentially instead.
				transform.localScale = fromV + toV * (Mathf.Sin(p * Mathf.PI * 6f) * (1f - p));
				break;
			case "fade":
				if (float.IsNaN(toF)) break;
				for (int i = 0; i < materials.Length; i++)
				{
					if (materials[i] == null) continue;
					Color c = materials[i].color;
					c.a = fromAlphas[i] + (toF - fromAlphas[i]) * e;
					materials[i].color = c;
				}
				break;
			case "audio":
				if (source == null) break;
				source.volume = fromF + (toF - fromF) * e;
				source.pitch = fromPitch + (toPitch - fromPitch) * e;
				break;
			case "value":
				Send("onupdate", fromF + (toF - fromF) * e, gameObject);
				break;
		}
	}

	void Send(string key, object value, GameObject to)
	{
		if (args.ContainsKey(key) && to != null) to.SendMessage((string)args[key], value, SendMessageOptions.DontRequireReceiver);
	}

	// Curves for the ease types the scripts name; any other runs linear.
	static float Ease(string type, float t)
	{
		switch (type)
		{
			case "easeInQuad": return t * t;
			case "easeInExpo": return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case "easeOutExpo": return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case "easeInOutSine": return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
			default: return t;
		}
	}
}
