// Stand-in for Fungus's CallMethod: sends a message (GameObject.SendMessage) to a target object (the
// flowchart's object when none is set), after an optional delay, and continues at once.
using System.Collections;
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Scripting", "Call Method", "Calls a named method on a GameObject using the GameObject.SendMessage() system.")]
	[AddComponentMenu("")]
	public class CallMethod : Command
	{
		public GameObject targetObject;
		public string methodName = "";
		public float delay;

		public override void OnEnter()
		{
			if (delay > 0f) StartCoroutine(CallLater());
			else Call();
			Continue();
		}

		IEnumerator CallLater()
		{
			yield return new WaitForSeconds(delay);
			Call();
		}

		void Call()
		{
			if (string.IsNullOrEmpty(methodName)) return;
			GameObject target = targetObject;
			if (target == null)
			{
				Flowchart flowchart = GetFlowchart();
				target = flowchart != null ? flowchart.gameObject : gameObject;
			}
			target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		}

		public override string GetSummary() { return (targetObject != null ? targetObject.name + " : " : "") + methodName; }
	}
}
