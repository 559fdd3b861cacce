/*
 * Dog behaviour state that walks to a rally point, then plays a random barking animation and
 * repeats a bark sound until a randomized timer hands control back through ChangeBehaviorAI.
 * OnEnter picks the target and starts the walk, and OnUpdate waits for arrival, stopping the dog
 * while a conversation runs, before counting down both timers.
 */
using K;
using System.Collections.Generic;
using UnityEngine;
namespace HeadlinerEp2.AI {
	public class CMHeadlinerEp2StreetAI_DogHome_BarkAtSomething : Headliner.AI.CMStreetAI_Base {
		public float _MaxDuration = 6;
		public float _PauseBetweenBarks = 2;
		public List<string> _BarkingAnimNames = new() { "IdleBarking", "IdleSniff", "IdleToSitScratch" };
		public List<GameObject> _RallyPoints = new();
		protected float _DurationCounter;
		protected bool _StartDurationCounter;
		protected CMHeadlinerEp2CompDoggo _myDoggo;
		protected Vector3 _RallyPoint;
		protected float _BarkTimer = 3;
		public override void OnEnter() {
			base.OnEnter();
			_myDoggo = GetComponent<CMHeadlinerEp2CompDoggo>();
			// The duration varies by 25% either way: the default 6 gives a value between 4.5 and
			// 7.5 seconds.
			_DurationCounter = Random.Range(_MaxDuration * 0.75f, _MaxDuration * 1.25f);
			_RallyPoint = _RallyPoints == null || _RallyPoints.Count <= 0 ? _myDoggo._SpawnPos : _RallyPoints.ArrayRandomElement().transform.position;
			_StartDurationCounter = false;
			// Zero makes the first bark play on the first counting frame.
			_BarkTimer = 0;
			_myDoggo.MoveTo(_RallyPoint);
		}
		public override void OnUpdate() {
			base.OnUpdate();
			if (_StartDurationCounter) {
				_DurationCounter -= Headliner.CMSceneLogic.Get().SceneTimeDelta;
				if (_MaxDuration > 0 && _DurationCounter <= 0) { _myDoggo.ChangeBehaviorAI(); }
				_BarkTimer -= Headliner.CMSceneLogic.Get().SceneTimeDelta;
				if (_BarkTimer <= 0) {
					_BarkTimer = _PauseBetweenBarks;
					_myDoggo.PlaySfxBark();
				}
			} else if (_myDoggo.IsInConvo()) { _myDoggo.StopMoving(); } else if (_myDoggo.HasReachedDestination()) {
				_myDoggo.StopMoving();
				string anim = _BarkingAnimNames.ArrayRandomElement();
				_myDoggo.SetAnim(anim);
				_StartDurationCounter = true;
			}
		}
	}
}
