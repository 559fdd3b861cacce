// Stand-in for UnityEngine.MonoBehaviour: coroutines and Invoke timers; its messages are called by Engine.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.Invoke(this, methodName, null)); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine._Done = true; }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Engine.sInvokes.Add(new Engine.InvokeTimer { _Owner = this, _Method = methodName, _Time = Time.time + time, _Repeat = -1f }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.sInvokes.Add(new Engine.InvokeTimer { _Owner = this, _Method = methodName, _Time = Time.time + time, _Repeat = repeatRate }); }
		public void CancelInvoke() { Engine.sInvokes.RemoveAll(i => i._Owner == (object)this); }
		public void CancelInvoke(string methodName) { Engine.sInvokes.RemoveAll(i => i._Owner == (object)this && i._Method == methodName); }
		public bool IsInvoking(string methodName) { return Engine.sInvokes.Exists(i => i._Owner == (object)this && i._Method == methodName); }
		public bool IsInvoking() { return Engine.sInvokes.Exists(i => i._Owner == (object)this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
