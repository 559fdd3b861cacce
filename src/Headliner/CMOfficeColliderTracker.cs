using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{
	/// <summary>
	/// Sits on a trigger and keeps the objects currently inside it. Each object is listed once,
	/// however many of its colliders overlap. Destroyed or deactivated objects are dropped, since
	/// they never send an exit.
	/// </summary>
	public class CMOfficeColliderTracker : MonoBehaviour
	{
		public List<GameObject> _Colliders = new List<GameObject>();

		// Not gated on game start like CMBaseBehaviour, so overlaps that exist when the scene
		// starts are not lost.
		public void OnTriggerEnter(Collider inCol)
		{
			if (inCol != null && !_Colliders.Contains(inCol.gameObject))
			{
				_Colliders.Add(inCol.gameObject);
			}
		}

		public void OnTriggerExit(Collider inCol)
		{
			if (inCol != null)
			{
				_Colliders.Remove(inCol.gameObject);
			}
		}

		public void Update()
		{
			_Colliders.RemoveAll(inGO => inGO == null || !inGO.activeInHierarchy);
		}

		public void OnDisable()
		{
			// No exits arrive while disabled, so start clean when enabled again.
			_Colliders.Clear();
		}
	}
}
