/*
 * Exposes the Awake, Start, OnEnable, OnDisable and OnDestroy messages as UnityEvents assigned in
 * the inspector, so methods on other objects can be wired to this object's lifecycle without code.
 * In Unity's order, the Awake and OnEnable events fire before the Start event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace K
{
	/// <summary>
	/// Hack class
	/// </summary>
	public class KActivateCallbacks : MonoBehaviour
	{
		public CEvent _OnAwake = new CEvent();
		public CEvent _OnStart = new CEvent();
		public CEvent _OnEnable = new CEvent();
		public CEvent _OnDisable = new CEvent();
		public CEvent _OnDestroy = new CEvent();

		public void Awake()
		{
		    if (_OnAwake != null)
			{
				_OnAwake.Invoke();
			}
		}
		public void Start()
		{
			if (_OnStart != null)
			{
				_OnStart.Invoke();
			}
		}
		public void OnEnable()
		{
			if (_OnEnable != null)
			{
				_OnEnable.Invoke();
			}
		}
		public void OnDisable()
		{
			if (_OnDisable != null)
			{
				_OnDisable.Invoke();
			}
		}
		public void OnDestroy()
		{
			if (_OnDestroy != null)
			{
				_OnDestroy.Invoke();
			}
		}


		/// <summary>
		/// A non-generic UnityEvent subclass marked Serializable, so the inspector can show and
		/// save the listeners.
		/// </summary>
		[System.Serializable]
		public class CEvent : UnityEvent { };
	};

}
