/*
 * Dog behaviour state that walks to a rally point, or to its spawn position if none are set, then
 * plays a resting animation and a whimper and waits out a randomized duration before calling
 * ChangeBehaviorAI. Movement stops while a conversation runs, and the countdown only begins after
 * arrival.
 */
using K;
using System.Collections.Generic;
using UnityEngine;
namespace HeadlinerEp2.AI {
	public class CMHeadlinerEp2StreetAI_DogHome_Skulk : Headliner.AI.CMStreetAI_Base {
		public float _MaxDuration = 6;
		public List<string> _AnimNames = new() { "IdleToLayRest" };
		public List<GameObject> _RallyPoints = new();
		protected float _DurationCounter;
		protected bool _StartDurationCounter;
		protected CMHeadlinerEp2CompDoggo _myDoggo;
		protected Vector3 _RallyPoint;
		public override void OnEnter() {
			base.OnEnter();
			_myDoggo = GetComponent<CMHeadlinerEp2CompDoggo>();
			_DurationCounter = Random.Range(_MaxDuration * 0.75f, _MaxDuration * 1.25f);
			_RallyPoint = _RallyPoints == null || _RallyPoints.Count <= 0 ? _myDoggo._SpawnPos : _RallyPoints.ArrayRandomElement().transform.position;
			_StartDurationCounter = false;
			_myDoggo.MoveTo(_RallyPoint);
		}
		public override void OnUpdate() {
			base.OnUpdate();
			if (_StartDurationCounter) {
				_DurationCounter -= Headliner.CMSceneLogic.Get().SceneTimeDelta;
				// With _MaxDuration at zero or below, this check never calls ChangeBehaviorAI,
				// even though the counter keeps falling.
				if (_MaxDuration > 0 && _DurationCounter <= 0) { _myDoggo.ChangeBehaviorAI(); }
			} else if (_myDoggo.IsInConvo()) { _myDoggo.StopMoving(); } else if (_myDoggo.HasReachedDestination()) {
				_myDoggo.StopMoving();
				string anim = _AnimNames.ArrayRandomElement();
				_myDoggo.SetAnim(anim);
				_myDoggo.PlaySfxWhimper();
				_StartDurationCounter = true;
			}
		}
	}
}
