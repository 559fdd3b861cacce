// Stand-in for UnityEngine.ParticleSystem: no particles; a system plays for main.duration seconds of
// scaled time (for ever when main.loop), from when it is first looked at on an active object if
// main.playOnAwake, or from Play. IsAlive is true while it plays. The host sets main's values.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>The main module: a handle onto the system's own values.</summary>
		public struct MainModule
		{
			readonly ParticleSystem _System;
			internal MainModule(ParticleSystem system) { _System = system; }
			public float duration { get { return _System._Duration; } set { _System._Duration = value; } }
			public bool loop { get { return _System._Loop; } set { _System._Loop = value; } }
			public bool playOnAwake { get { return _System._PlayOnAwake; } set { _System._PlayOnAwake = value; } }
		}

		internal float _Duration = 5f;
		internal bool _Loop = true;
		internal bool _PlayOnAwake = true;
		[NonSerialized] bool _Begun;
		[NonSerialized] bool _Playing;
		[NonSerialized] float _Start;

		public MainModule main { get { return new MainModule(this); } }
		public bool isPlaying { get { Begin(); return _Playing && (_Loop || Time.time - _Start < _Duration); } }

		public void Play() { Each(true, p => { p._Begun = true; p._Playing = true; p._Start = Time.time; }); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Each(withChildren, p => { p._Begun = true; p._Playing = false; }); }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			bool alive = false;
			Each(withChildren, p => alive |= p.isPlaying);
			return alive;
		}

		void Begin()
		{
			if (_Begun || !_GameObject.activeInHierarchy) return;
			_Begun = true;
			if (_PlayOnAwake) { _Playing = true; _Start = Time.time; }
		}
		void Each(bool withChildren, Action<ParticleSystem> a)
		{
			if (!withChildren) { a(this); return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
		}
	}
}
