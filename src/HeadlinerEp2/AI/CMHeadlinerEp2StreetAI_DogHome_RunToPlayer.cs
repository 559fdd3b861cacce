/*
 * Dog behaviour state that follows the player for a randomized time. Beside the player it sits,
 * then switches to long barking with sound once more than four seconds have passed there, and
 * moving away resets that idle clock.
 */
using UnityEngine;
namespace HeadlinerEp2.AI {
	public class CMHeadlinerEp2StreetAI_DogHome_RunToPlayer : Headliner.AI.CMStreetAI_Base {
		public float _MaxDuration = 10;
		protected float _DurationCounter;
		protected CMHeadlinerEp2CompDoggo _myDoggo;
		protected float _IdleTime;
		public override void OnEnter() {
			base.OnEnter();
			_myDoggo = GetComponent<CMHeadlinerEp2CompDoggo>();
			_DurationCounter = Random.Range(_MaxDuration * 0.75f, _MaxDuration * 1.25f);
			_IdleTime = 0;
			_myDoggo.SetAnimDefault(false);
		}
		public override void OnUpdate() {
			base.OnUpdate();
			_DurationCounter -= Headliner.CMSceneLogic.Get().SceneTimeDelta;
			// The timer check runs first, so the state can end even during a conversation.
			if (_MaxDuration > 0 && _DurationCounter <= 0) { _myDoggo.ChangeBehaviorAI(); return; }
			if (_myDoggo.IsInConvo()) { _myDoggo.StopMoving(); return; }
			if (_myDoggo.IsInConvo() || _myDoggo.IsNextToPlayer()) {
				_IdleTime += Headliner.CMSceneLogic.Get().SceneTimeDelta;
				if (_IdleTime > 4) {
					_myDoggo.SetAnim("IdleBarkingLong", false);
					_myDoggo.PlaySfxBark();
				} else { _myDoggo.SetAnim("IdleToSit", false); }
			} else {
				_myDoggo.MoveToPlayer();
				_IdleTime = 0;
			}
		}
	}
}
