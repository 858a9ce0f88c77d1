// Stand-in for the LeanTween library: value tweens with an ease, an end callback and cancel.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The eases kept here; the numbers are LeanTween's own, as scripts pass them.</summary>
public enum LeanTweenType
{
	notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
	easeInSine = 14, easeOutSine, easeInOutSine, easeInBack = 26, easeOutBack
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

	static float Ease(LeanTweenType e, float t)
	{
		const float s = 1.70158f;
		switch (e)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return t * (2 - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: t -= 1; return t * t * t + 1;
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
			case LeanTweenType.easeInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
			case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case LeanTweenType.easeInOutSine: return (1 - (float)Math.Cos(t * Math.PI)) / 2;
			case LeanTweenType.easeInBack: return t * t * ((s + 1) * t - s);
			case LeanTweenType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
			default: return t; // linear, and any ease not kept here
		}
	}
}
