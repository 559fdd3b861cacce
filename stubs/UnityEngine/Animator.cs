// Stand-in for UnityEngine.Animator: keeps its parameters and each layer's current state; nothing is
// animated. Play and CrossFade enter a state at once (the fade is not kept, unless the host sets
// keepsFades); the state's normalizedTime then grows by speed * scaled time / stateLength (there are
// no clips: every state lasts stateLength seconds, 1 unless the host sets it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		class Layer { internal string _State; internal float _Enter; internal float _Offset; internal Layer _From; internal float _FadeEnd; }

		[NonSerialized] Dictionary<string, float> _Floats = new Dictionary<string, float>();
		[NonSerialized] Dictionary<string, int> _Ints = new Dictionary<string, int>();
		[NonSerialized] Dictionary<string, bool> _Bools = new Dictionary<string, bool>();
		[NonSerialized] HashSet<string> _Triggers = new HashSet<string>();
		[NonSerialized] Dictionary<int, Layer> _Layers = new Dictionary<int, Layer>();

		public float speed { get; set; } = 1f;
		/// <summary>Host: seconds for one pass of any state.</summary>
		public float stateLength { get; set; } = 1f;
		/// <summary>Host: CrossFade keeps the state it leaves current through the fade (its duration ×
		/// stateLength seconds), as the engine's transitions do.</summary>
		public bool keepsFades { get; set; }

		/// <summary>A stable id for a name (FNV-1a of its UTF-16 units).</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name) { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}

		public void SetFloat(string name, float value) { _Floats[name] = value; }
		/// <summary>Moves toward value by deltaTime / dampTime of the way.</summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			float cur = GetFloat(name);
			_Floats[name] = dampTime <= 0f ? value : cur + (value - cur) * Mathf.Clamp01(deltaTime / dampTime);
		}
		public float GetFloat(string name) { return _Floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetInteger(string name, int value) { _Ints[name] = value; }
		public int GetInteger(string name) { return _Ints.TryGetValue(name, out int v) ? v : 0; }
		public void SetBool(string name, bool value) { _Bools[name] = value; }
		public bool GetBool(string name) { return _Bools.TryGetValue(name, out bool v) && v; }
		public void SetTrigger(string name) { _Triggers.Add(name); }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		/// <summary>normalizedTime: where in the state to start (negative infinity: from its start).</summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Layer l = LayerOf(layer);
			l._State = stateName;
			l._Enter = Time.time;
			l._Offset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			l._From = null;
		}
		public void CrossFade(string stateName, float normalizedTransitionDuration) { CrossFade(stateName, normalizedTransitionDuration, -1, float.NegativeInfinity); }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { CrossFade(stateName, normalizedTransitionDuration, layer, float.NegativeInfinity); }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
		{
			Layer l = LayerOf(layer);
			Layer from = keepsFades && l._State != null ? new Layer { _State = l._State, _Enter = l._Enter, _Offset = l._Offset } : null;
			Play(stateName, layer, normalizedTimeOffset);
			l._From = from;
			l._FadeEnd = Time.time + normalizedTransitionDuration * stateLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = LayerOf(layerIndex);
			if (l._From != null && Time.time < l._FadeEnd) l = l._From;
			float len = stateLength > 0f ? stateLength : 1f;
			return new AnimatorStateInfo
			{
				_Name = l._State,
				_Layer = layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex,
				normalizedTime = l._Offset + (Time.time - l._Enter) * speed / len,
				length = len,
			};
		}

		Layer LayerOf(int layer)
		{
			if (layer < 0) layer = 0;
			if (!_Layers.TryGetValue(layer, out Layer l)) _Layers[layer] = l = new Layer { _Enter = Time.time };
			return l;
		}
	}
}
