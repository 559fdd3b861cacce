// Stand-in for UnityEngine.Events.UnityEventBase: the persistent (designer-set) calls, kept in a serialized
// list so Instantiate remaps their targets, and the runtime listeners, never copied by Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[Serializable]
		class PersistentCall
		{
			internal Object _Target;
			internal string _Method;
			internal object _Argument;
			internal bool _HasArgument;
		}

		List<PersistentCall> _Persistent = new List<PersistentCall>();
		[NonSerialized] List<Delegate> _Runtime;

		public int GetPersistentEventCount() { return _Persistent.Count; }
		public Object GetPersistentTarget(int index) { return _Persistent[index]._Target; }
		public string GetPersistentMethodName(int index) { return _Persistent[index]._Method; }

		/// <summary>Host: a call set in the Inspector; the target's method gets the event's arguments when it takes them, else none.</summary>
		public void AddPersistentListener(Object target, string methodName) { _Persistent.Add(new PersistentCall { _Target = target, _Method = methodName }); }
		/// <summary>Host: a call set in the Inspector with a fixed argument (a bool, int, float, string or Object).</summary>
		public void AddPersistentListener(Object target, string methodName, object argument) { _Persistent.Add(new PersistentCall { _Target = target, _Method = methodName, _Argument = argument, _HasArgument = true }); }

		/// <summary>Removes the runtime listeners; the persistent calls stay.</summary>
		public void RemoveAllListeners() { _Runtime = null; }

		internal void AddCall(Delegate call) { if (call != null) (_Runtime ?? (_Runtime = new List<Delegate>())).Add(call); }
		internal void RemoveCall(Delegate call) { _Runtime?.RemoveAll(d => d.Equals(call)); }
		internal Delegate[] RuntimeCalls() { return _Runtime == null ? new Delegate[0] : _Runtime.ToArray(); }

		/// <summary>The persistent calls, in order: a Component's (or other Object's) method by name, non-public too;
		/// for a GameObject its own method (SetActive...) or else SendMessage.</summary>
		internal void InvokePersistent(params object[] args)
		{
			foreach (PersistentCall c in _Persistent.ToArray())
			{
				if (c._Target == null || string.IsNullOrEmpty(c._Method)) continue;
				object[] pass = c._HasArgument ? new object[] { c._Argument } : args;
				MethodInfo m = Find(c._Target.GetType(), c._Method, pass);
				if (m == null && pass.Length > 0 && !c._HasArgument) { pass = new object[0]; m = Find(c._Target.GetType(), c._Method, pass); }
				if (m != null)
				{
					try { m.Invoke(c._Target, pass); }
					catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
				}
				else if (c._Target is GameObject g) g.SendMessage(c._Method, pass.Length > 0 ? pass[0] : null, SendMessageOptions.RequireReceiver);
				else Debug.LogError("UnityEvent: " + c._Target.GetType().Name + " has no method " + c._Method);
			}
		}

		static MethodInfo Find(Type t, string name, object[] args)
		{
			for (; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && Fits(x.GetParameters(), args));
				if (m != null) return m;
			}
			return null;
		}
		static bool Fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return false;
			for (int i = 0; i < ps.Length; ++i)
			{
				Type p = ps[i].ParameterType;
				if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i])) return false;
			}
			return true;
		}
	}
}
