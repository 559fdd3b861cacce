/*
 * Forwards this object's trigger enter, stay and exit messages, with the Collider, to listeners
 * set in the inspector. The events are not invoked directly. Instead, each persistent listener's
 * method name is sent to its target with SendMessage.
 */
using UnityEngine;
using UnityEngine.Events;

namespace K
{
	public class KColliderCallbacks : MonoBehaviour
	{
		[System.Serializable]
		public class TriggerEvent : UnityEvent<Collider> { };


		public TriggerEvent _OnTriggerEnter = new TriggerEvent();
		public TriggerEvent _OnTriggerStay = new TriggerEvent();
		public TriggerEvent _OnTriggerExit = new TriggerEvent();

		public UnityEvent _Event = new UnityEvent();

		///
		/// Interface
		///
		public void OnTriggerEnter(Collider inCol)
		{
		    if (_OnTriggerEnter != null)
			{
				InvokeEventBecauseFuckYouUnity(_OnTriggerEnter, inCol);
			}
		}
		public void OnTriggerExit(Collider inCol)
		{
			if (_OnTriggerExit != null)
			{
				InvokeEventBecauseFuckYouUnity(_OnTriggerExit, inCol);
			}
		}
		public void OnTriggerStay(Collider inCol)
		{
			if (_OnTriggerStay != null)
			{
				InvokeEventBecauseFuckYouUnity(_OnTriggerStay, inCol);
			}
		}

		///
		/// Implementation
		///
		protected void InvokeEventBecauseFuckYouUnity(TriggerEvent inEvent, Collider inCollider)
		{
			// Only persistent, inspector-set listeners are reached; ones added with AddListener
			// are not called. The cast requires each target to be a MonoBehaviour, and SendMessage
			// calls every method of that name on the target's GameObject.
			for (int i = 0; i < inEvent.GetPersistentEventCount(); i++)
			{
				((MonoBehaviour)inEvent.GetPersistentTarget(i)).SendMessage( inEvent.GetPersistentMethodName(i), inCollider );
			}
		}
	}
}
