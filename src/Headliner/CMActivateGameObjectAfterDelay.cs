/*
 * Hides a list of objects on wake, then counts scene time down on each game update and switches
 * them all on once the delay runs out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{
	public class CMActivateGameObjectAfterDelay : CMBaseBehaviour
	{
		public float _Delay = 0.0f;
		public List<GameObject> _ObjectsToActivate = new List<GameObject>();
		public bool _DeactivateOnAwake = true;
		protected bool _HasActivated = false;

		public override void Awake()
		{
			base.Awake();
			if (_DeactivateOnAwake)
			{
				foreach (GameObject aObj in _ObjectsToActivate)
				{
					aObj.SetActive(false);
				}
			}
		}

		public override void OnGameUpdate()
		{
			base.OnGameUpdate();
			if (_HasActivated)
				return;

			// The delay field itself is used up, so the countdown runs once. A delay of 0 fires on
			// the first game update.
			_Delay -= CMSceneLogic.Get().SceneTimeDelta;
			if (_Delay <= 0.0f)
			{
				_HasActivated = true;
				foreach (GameObject aObj in _ObjectsToActivate)
				{
					aObj.SetActive(true);
				}
			}
		}
	}
}
