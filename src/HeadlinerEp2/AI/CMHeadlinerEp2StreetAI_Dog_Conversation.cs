/*
 * Brain state held while the dog speaks in the active conversation. Entering stops movement and
 * sets the idle clip, and once the conversation ends the dog resets its brain to default.
 */
using UnityEngine;
using UnityEngine.AI;

namespace HeadlinerEp2.AI {
	public class CMHeadlinerEp2StreetAI_Dog_Conversation : Headliner.AI.CMStreetAI_Base {

		protected CMHeadlinerEp2CompDoggo _myDoggo;

		public override void OnEnter() {
			base.OnEnter();

			_myDoggo = GetComponent<CMHeadlinerEp2CompDoggo> ();

			_myDoggo.StopMoving ();
			_myDoggo.SetAnimDefault (false);
		}

		public override void OnUpdate() {
			base.OnUpdate();

			// Keep until the convo is over
			if (!_myDoggo.IsInConvo()) {
				_myDoggo.ChangeBehaviorAI ();
			}
			
		}
	}
}
