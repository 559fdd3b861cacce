// Stand-in for UnityEngine.Coroutine and the yield instructions a coroutine can wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _Owner;
		internal Stack<IEnumerator> _Stack = new Stack<IEnumerator>();
		internal object _Wait;
		internal float _Until;
		internal bool _Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _Seconds;
		public WaitForSeconds(float seconds) { _Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		/// <summary>
		/// Always false here, and the engine loop times the wait itself; in Unity, keepWaiting
		/// stays true until waitTime real seconds have passed.
		/// </summary>
		public override bool keepWaiting { get { return false; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> _Predicate;
		public WaitUntil(Func<bool> predicate) { _Predicate = predicate; }
		public override bool keepWaiting { get { return !_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> _Predicate;
		public WaitWhile(Func<bool> predicate) { _Predicate = predicate; }
		public override bool keepWaiting { get { return _Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string _Scene;
		internal bool _Done;
		public bool isDone { get { return _Done; } }
		/// <summary>
		/// A fixed 0.5 while loading; Unity reports the load's real progress.
		/// </summary>
		public float progress { get { return _Done ? 1f : (allowSceneActivation ? 0.5f : 0.9f); } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}
}
