// iTween stand-in: moves, scales and rotates an object over the given time with the given easing,
// then sends "oncomplete" (with "oncompleteparams") to "oncompletetarget", or to the object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, punch }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Scale, Rotate }
	Kind kind;
	Hashtable args;
	Vector3 from, to;
	float time = 1f, delay, elapsed;
	bool local, begun;
	EaseType ease = EaseType.easeOutExpo;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) Destroy(t); }

	/// <summary>
	/// Only time, delay, easetype and islocal are read here, and the target values and speed are
	/// read later in Begin; looptype, onstart, onupdate and iTween's other arguments are ignored,
	/// unlike iTween, which acts on them.
	/// </summary>
	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = (Hashtable)args.Clone();
		if (args.ContainsKey("time")) t.time = System.Convert.ToSingle(args["time"]);
		if (args.ContainsKey("delay")) t.delay = System.Convert.ToSingle(args["delay"]);
		if (args.ContainsKey("easetype")) t.ease = (EaseType)args["easetype"];
		t.local = args.ContainsKey("islocal") ? (bool)args["islocal"] : kind == Kind.Scale;
	}

	Vector3 Current
	{
		get
		{
			if (kind == Kind.Scale) return transform.localScale;
			if (kind == Kind.Rotate) return local ? transform.localEulerAngles : transform.eulerAngles;
			return local ? transform.localPosition : transform.position;
		}
		set
		{
			if (kind == Kind.Scale) transform.localScale = value;
			else if (kind == Kind.Rotate) { if (local) transform.localEulerAngles = value; else transform.eulerAngles = value; }
			else if (local) transform.localPosition = value; else transform.position = value;
		}
	}

	void Begin()
	{
		begun = true;
		from = Current;
		to = from;
		string whole = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "rotation";
		if (args.ContainsKey(whole)) to = (Vector3)args[whole];
		if (args.ContainsKey("x")) to.x = System.Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) to.y = System.Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) to.z = System.Convert.ToSingle(args["z"]);
		if (kind == Kind.Rotate)
			for (int i = 0; i < 3; i++) { float d = Mathf.Repeat(to[i] - from[i] + 180f, 360f) - 180f; to[i] = from[i] + d; }
		if (args.ContainsKey("speed") && !args.ContainsKey("time"))
			time = Vector3.Distance(from, to) / Mathf.Max(0.0001f, System.Convert.ToSingle(args["speed"]));
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) Begin();
		float t = time <= 0 ? 1f : Mathf.Clamp01((elapsed - delay) / time);
		Current = from + (to - from) * Ease(t);
		if (t < 1f) return;
		Destroy(this);
		if (!args.ContainsKey("oncomplete")) return;
		GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
		if (args.ContainsKey("oncompleteparams")) receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
			case EaseType.easeOutCubic: return 1 - Mathf.Pow(1 - t, 3);
			case EaseType.easeOutBounce: return Bounce(t);
			// Every ease that is not listed above uses this ease-out quadratic curve here, unlike
			// iTween, which has a curve of its own for each one. This includes easeOutExpo (the
			// default), spring, punch, and the in, back and bounce-in curves.
			default: return 1 - (1 - t) * (1 - t);
		}
	}

	static float Bounce(float t)
	{
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5 / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
