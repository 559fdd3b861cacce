// Stand-in for the iTween plug-in: each tween is an iTween component added to its target, run in its
// Update: ValueTo sends the value between "from" and "to" to the "onupdate" method (on
// "onupdatetarget", else the target), converted to the method's parameter type (ints and floats
// alike); MoveTo, MoveBy and ScaleTo move or scale the target ("islocal" for local position). Keys
// (any case): "time" (1 s), "delay", "ignoretimescale", "easetype" (linear, the in/out/inout forms of
// quad, cubic, sine and expo; easeOutExpo by default; others run linear), "onstart", "onupdate",
// "oncomplete" with their "...target" and "...params" (ValueTo's onupdate gets the value). loopType is
// accepted and runs once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Value, MoveTo, MoveBy, ScaleTo }

	Kind _Kind;
	Dictionary<string, object> _Args;
	float _Duration;
	float _Delay;
	float _Elapsed;
	float _Eased;
	bool _Began;
	Vector3 _Start;
	Vector3 _End;
	bool[] _Axes;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }
	/// <summary>Stops every tween on the target, where it is.</summary>
	public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) Destroy(t); }
	public static void Stop() { foreach (iTween t in FindObjectsOfType<iTween>()) Destroy(t); }

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null) return;
		iTween t = target.AddComponent<iTween>();
		t._Kind = kind;
		t._Args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args) t._Args[e.Key.ToString()] = e.Value;
		t._Duration = t.Float("time", 1f);
		t._Delay = t.Float("delay", 0f);
	}

	object Arg(string key) { return _Args.TryGetValue(key, out object v) ? v : null; }
	float Float(string key, float fallback) { object v = Arg(key); return v is IConvertible c ? Convert.ToSingle(c, CultureInfo.InvariantCulture) : fallback; }

	void Update()
	{
		if (_Args == null) return;
		float dt = Arg("ignoretimescale") is bool u && u ? Time.unscaledDeltaTime : Time.deltaTime;
		if (_Delay > 0f)
		{
			_Delay -= dt;
			if (_Delay > 0f) return;
			dt = -_Delay;
		}
		if (!_Began) Begin();
		_Elapsed += dt;
		float t = _Duration > 0f ? Mathf.Clamp01(_Elapsed / _Duration) : 1f;
		Apply(t >= 1f ? 1f : Ease(Arg("easetype")?.ToString(), t));
		if (t < 1f) return;
		_Args.TryGetValue("oncompleteparams", out object p);
		Call("oncomplete", p);
		_Args = null;
		Destroy(this);
	}

	void Begin()
	{
		_Began = true;
		Transform tr = transform;
		bool local = Arg("islocal") is bool l && l;
		_Axes = new[] { true, true, true };
		if (_Kind == Kind.MoveTo || _Kind == Kind.MoveBy) _Start = local ? tr.localPosition : tr.position;
		if (_Kind == Kind.ScaleTo) _Start = tr.localScale;
		if (_Kind == Kind.MoveTo) _End = Target("position", true);
		if (_Kind == Kind.ScaleTo) _End = Target("scale", false);
		if (_Kind == Kind.MoveBy) _End = Arg("amount") is Vector3 a ? a : new Vector3(Float("x", 0f), Float("y", 0f), Float("z", 0f));
		_Args.TryGetValue("onstartparams", out object p);
		Call("onstart", p);
	}
	Vector3 Target(string key, bool position)
	{
		object v = Arg(key);
		if (v is Vector3 x) return x;
		if (v is Transform t) return position ? t.position : t.localScale;
		Vector3 end = _Start;
		string[] names = { "x", "y", "z" };
		for (int i = 0; i < 3; ++i) { _Axes[i] = Arg(names[i]) != null; if (_Axes[i]) end[i] = Float(names[i], 0f); }
		return end;
	}

	void Apply(float e)
	{
		Transform tr = transform;
		bool local = Arg("islocal") is bool l && l;
		switch (_Kind)
		{
			case Kind.Value: Call("onupdate", Lerp(Arg("from"), Arg("to"), e)); return;
			case Kind.MoveBy:
				// Each frame adds the amount times the eased progress made since the last frame,
				// along world axes or, with islocal, the parent's axes. The target's own rotation
				// is therefore ignored, whereas iTween's MoveBy translates in the object's local
				// space by default.
				Vector3 step = _End * (e - _Eased);
				if (local) tr.localPosition += step; else tr.position += step;
				break;
			case Kind.MoveTo:
				Vector3 p = local ? tr.localPosition : tr.position;
				for (int i = 0; i < 3; ++i) if (_Axes[i]) p[i] = Mathf.LerpUnclamped(_Start[i], _End[i], e);
				if (local) tr.localPosition = p; else tr.position = p;
				break;
			case Kind.ScaleTo:
				Vector3 s = tr.localScale;
				for (int i = 0; i < 3; ++i) if (_Axes[i]) s[i] = Mathf.LerpUnclamped(_Start[i], _End[i], e);
				tr.localScale = s;
				break;
		}
		_Eased = e;
		Call("onupdate", Arg("onupdateparams"));
	}

	static object Lerp(object from, object to, float e)
	{
		if (from is Vector3 a3 && to is Vector3 b3) return Vector3.LerpUnclamped(a3, b3, e);
		if (from is Vector2 a2 && to is Vector2 b2) return a2 + (b2 - a2) * e;
		if (from is Color ac && to is Color bc) return new Color(ac.r + (bc.r - ac.r) * e, ac.g + (bc.g - ac.g) * e, ac.b + (bc.b - ac.b) * e, ac.a + (bc.a - ac.a) * e);
		if (from is IConvertible fa && to is IConvertible fb)
		{
			float x = Convert.ToSingle(fa, CultureInfo.InvariantCulture), y = Convert.ToSingle(fb, CultureInfo.InvariantCulture);
			return x + (y - x) * e;
		}
		// A type with no case above, such as a Rect, which iTween's ValueTo also tweens, stays at
		// from until the end and then jumps to to.
		return e < 1f ? from : to;
	}

	/// <summary>Sends the named method (key) to its target, as SendMessage would, with value converted to its parameter.</summary>
	void Call(string key, object value)
	{
		if (!(Arg(key) is string method) || string.IsNullOrEmpty(method)) return;
		GameObject target = Arg(key + "target") as GameObject ?? gameObject;
		if (target == null) return;
		foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = FindMethod(b.GetType(), method);
			if (m == null) continue;
			ParameterInfo[] ps = m.GetParameters();
			Engine.Call(b, method, ps.Length == 0 ? null : ToParameter(value, ps[0].ParameterType), true);
		}
	}
	static MethodInfo FindMethod(Type t, string name)
	{
		for (Type s = t; s != null; s = s.BaseType)
		{
			MethodInfo m = s.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			if (m != null) return m;
		}
		return null;
	}
	static object ToParameter(object v, Type p)
	{
		if (v == null || p.IsInstanceOfType(v)) return v;
		if (v is Vector3 v3 && p == typeof(Vector2)) return (Vector2)v3;
		if (v is Vector2 v2 && p == typeof(Vector3)) return (Vector3)v2;
		if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(p) && p != typeof(string)) return System.Convert.ChangeType(v, p, CultureInfo.InvariantCulture);
		return v;
	}

	static float Ease(string type, float t)
	{
		switch ((type ?? "easeOutExpo").ToLowerInvariant())
		{
			case "easeinquad": return t * t;
			case "easeoutquad": return 1f - (1f - t) * (1f - t);
			case "easeinoutquad": return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
			case "easeincubic": return t * t * t;
			case "easeoutcubic": return 1f - Mathf.Pow(1f - t, 3f);
			case "easeinoutcubic": return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
			case "easeinsine": return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case "easeoutsine": return Mathf.Sin(t * Mathf.PI / 2f);
			case "easeinoutsine": return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case "easeinexpo": return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case "easeoutexpo": return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case "easeinoutexpo": return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			default: return t;
		}
	}
}
