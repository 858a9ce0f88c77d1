// Stand-in for the LeanTween library: value tweens with an ease, an end callback and cancel.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>LeanTween's eases, under its names and numbers, as scripts pass them.</summary>
public enum LeanTweenType
{
	notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
	easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
	easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
	easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
	easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
}

/// <summary>One running tween.</summary>
public class LTDescr
{
	internal GameObject target;
	internal Vector3 from, to;
	internal float time, passed;
	internal bool dead;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action<Vector3> onUpdate;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}
}

/// <summary>Keeps the tweens and moves them each frame from a hidden object made on first use.</summary>
public class LeanTween : MonoBehaviour
{
	static LeanTween updater;
	static List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, v => callOnUpdate(v.x), new Vector3(from, 0, 0), new Vector3(to, 0, 0), time);
	}

	public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
	{
		return Add(gameObject, callOnUpdate, from, to, time);
	}

	/// <summary>Stops the object's tweens where they are; their end callbacks do not run.</summary>
	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in tweens.FindAll(t => t.target == gameObject))
		{
			d.dead = true;
			tweens.Remove(d);
		}
	}

	static LTDescr Add(GameObject target, Action<Vector3> onUpdate, Vector3 from, Vector3 to, float time)
	{
		if (updater == null)
		{
			// The updater went with the old world, and so did its tweens.
			tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			updater = go.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr { target = target, onUpdate = onUpdate, from = from, to = to, time = time };
		tweens.Add(d);
		return d;
	}

	void Update()
	{
		// A callback may start or cancel tweens, so walk a copy.
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.dead)
				continue;
			if (d.target == null)
			{
				tweens.Remove(d);
				continue;
			}
			d.passed += Time.deltaTime;
			if (d.passed < d.time)
			{
				d.onUpdate(d.from + (d.to - d.from) * Ease(d.ease, d.passed / d.time));
				continue;
			}
			tweens.Remove(d);
			d.onUpdate(d.to);
			if (d.onComplete != null)
				d.onComplete();
		}
	}

	/// <summary>Each family's ease-out is its ease-in mirrored, and its ease-in-out the two halves joined.</summary>
	static float Ease(LeanTweenType e, float t)
	{
		if (e < LeanTweenType.easeOutQuad || e > LeanTweenType.easeInOutElastic)
			return t; // linear, and any other type
		int n = (int)e - (int)LeanTweenType.easeOutQuad;
		int kind = n < 2 ? 1 - n : n % 3; // 0 in, 1 out, 2 in-out; quad puts out first
		if (kind == 0)
			return In(n / 3, t, false);
		if (kind == 1)
			return 1 - In(n / 3, 1 - t, false);
		return t < 0.5f ? In(n / 3, 2 * t, true) / 2 : 1 - In(n / 3, 2 - 2 * t, true) / 2;
	}

	/// <summary>The ease-in of a family: quad, cubic, quart, quint, sine, expo, circ, bounce, back, elastic.</summary>
	static float In(int family, float x, bool inOut)
	{
		switch (family)
		{
			case 4: return 1 - (float)Math.Cos(x * Math.PI / 2);
			case 5: return x == 0 ? 0 : (float)Math.Pow(2, 10 * x - 10);
			case 6: return 1 - (float)Math.Sqrt(1 - x * x);
			case 7:
				// The bounce-out of 1 - x, turned over.
				const float n = 7.5625f, d = 2.75f;
				float y = 1 - x;
				if (y < 1 / d) return 1 - n * y * y;
				if (y < 2 / d) { y -= 1.5f / d; return 1 - (n * y * y + 0.75f); }
				if (y < 2.5f / d) { y -= 2.25f / d; return 1 - (n * y * y + 0.9375f); }
				y -= 2.625f / d;
				return 1 - (n * y * y + 0.984375f);
			case 8:
				float s = inOut ? 1.70158f * 1.525f : 1.70158f;
				return x * x * ((s + 1) * x - s);
			case 9:
				float p = inOut ? 0.45f : 0.3f;
				return x == 0 ? 0 : -(float)(Math.Pow(2, 10 * x - 10) * Math.Sin((x - 1 - p / 4) * 2 * Math.PI / p));
			default: return (float)Math.Pow(x, family + 2); // quad to quint
		}
	}
}
