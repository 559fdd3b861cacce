/*
 * Dispatcher AI state for a dog at home. On its first update it turns off automatic animator
 * updates on the NPC, reads the dog's mood and feed, and hands the brain a random state from
 * either the good list or the bad list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;

namespace HeadlinerEp2.AI {
	public class CMHeadlinerEp2StreetAI_DogHome : Headliner.AI.CMStreetAI_Base {
		public List<Headliner.AI.CMStreetAI_Base> _AiStatesGood = new List<Headliner.AI.CMStreetAI_Base>();
		public List<Headliner.AI.CMStreetAI_Base> _AiStatesBad = new List<Headliner.AI.CMStreetAI_Base>();
		
		protected CMHeadlinerEp2CompDoggo _myDoggo;

		public override void OnEnter() {
			base.OnEnter();

			_myDoggo = GetComponent<CMHeadlinerEp2CompDoggo> ();
		}

		public override void OnUpdate() {
			base.OnUpdate();

			// Temp Turn off animation updates for this:
			_myNPC._AutoUpdateAnimator = false;
		
			// Swicth to some AI behaviors
			CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get ().Vars;			
			Headliner.AI.CMStreetAI_Base newState = null;

			// Both values must be zero or above for a good state; mood 0 with feed -1 picks from
			// the bad list.
			if (_myDoggo.GetMood () >= 0 && _myDoggo.GetFeed () >= 0) {
				newState = K.Utils.ArrayRandomElement (_AiStatesGood);
			} else {
				newState = K.Utils.ArrayRandomElement (_AiStatesBad);
			}
			
			_myBrain.ChangeState (newState);
		}
	}
}
