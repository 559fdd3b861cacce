/*
 * Each enable resets a countdown. Each game update subtracts scene time, and once the countdown is
 * at or below zero, police are summoned to the source object's position, or to this object's. With
 * _ActivateOnlyOnce this fires once; without it, it fires on every update after the delay runs
 * out.
 */
using UnityEngine;

namespace Headliner
{
	public class CMOnActivateSummonPolice : CMBaseBehaviour
	{
		public GameObject _SourceObject;
		public float _Delay = 0.0f;
		public bool _ActivateOnlyOnce = true;
		protected float _DelayTimer = 0.0f;
		protected bool _HasActivated = false;

		public override void OnEnable()
		{
			base.OnEnable();
			_DelayTimer = _Delay;
		}

		public override void OnGameUpdate()
		{
			base.OnGameUpdate();
			if (_HasActivated && _ActivateOnlyOnce)
				return;
			_DelayTimer -= CMSceneLogic.Get().SceneTimeDelta;
			if (_DelayTimer > 0)
				return;
			_HasActivated = true;

			Vector3 aNoisePos = _SourceObject!=null? _SourceObject.transform.position : gameObject.transform.position;
			CMStreetLogic.Get().SummonPoliceToInvestigate_ForCutscene(aNoisePos);
		}

		public override void OnDisable()
		{
		}
	}
}
