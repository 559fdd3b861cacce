// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0>: Invoke calls the persistent calls, then
// the runtime listeners.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		public void Invoke()
		{
			InvokePersistent();
			foreach (Delegate d in RuntimeCalls()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (Delegate d in RuntimeCalls()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
