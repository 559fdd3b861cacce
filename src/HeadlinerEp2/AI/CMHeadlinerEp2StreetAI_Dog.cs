/*
 * Street AI state for a dog that waits until the player is close, then follows the player along
 * the navmesh. While following it can become interactable, either after a timer or when a chosen
 * trigger collider is entered. Conversation callbacks move it into Convo and, when the dialog
 * ends, into Adopted or Rejected by the scenario's adoption flag. Every update also drives the
 * Animator's Move parameter from agent speed and picks an idle, barking or walking clip.
 */
using UnityEngine;
using UnityEngine.AI;

namespace HeadlinerEp2.AI {
	public class CMHeadlinerEp2StreetAI_Dog : Headliner.AI.CMStreetAI_Base {

		public enum EState {
			Wait,
			Follow,
			FollowInteract,
			Convo,
			Adopted,
			Rejected,
		}

		public float _FollowStartDistance = 3;
		/// <summary>
		/// Seconds in Follow before the dog becomes interactable on its own; zero or less disables
		/// the timer, so only the trigger applies.
		/// </summary>
		public float _InteractStartWaitTime = -1;
		/// <summary>
		/// Object whose trigger entry makes the dog interactable while it is following.
		/// </summary>
		public GameObject _InterctStartTrigger;
		public GameObject _myInteractZone;


		protected EState _State;
		protected float _StateStartTime;

		protected NavMeshAgent _myNavMeshAgent;
		protected Animator _myAnimator;
		protected const float _AnimFadeTime = 0.25f;
		protected const string _AnimNameBase = "Beagle";
		/// <summary>
		/// Last requested clip suffix; it starts empty, so the first SetAnim always cross-fades.
		/// </summary>
		protected string _AnimCurrent = string.Empty;

		/// <summary>
		/// Seconds the dog has been near-stationary; reset to zero whenever it moves.
		/// </summary>
		protected float _IdleTime;

		protected CMHeadlinerEp2CompDoggo _myDoggo;

		public override void OnEnter() {
			base.OnEnter();

			_myNavMeshAgent = GetComponent<NavMeshAgent>();
			_myAnimator = K.Unity.GetChildComponentRecursive<Animator> (gameObject);
			_myDoggo = GetComponent<CMHeadlinerEp2CompDoggo> ();
		}

		public override void OnUpdate() {
			base.OnUpdate();

			// Follow player
			if (_State == EState.Wait ) {
				if (Headliner.CMStreetLogic.Get ().DistanceToPlayer (gameObject) < _FollowStartDistance) {
					ChangeState (EState.Follow);
				}
			} else if (_State == EState.Follow && _InteractStartWaitTime > 0) {
				if (Headliner.CMStreetLogic.Get ().SceneTime - _StateStartTime > _InteractStartWaitTime) {
					BecomeInteractable ();
				}
			}

			// Move as destination
			if (_State == EState.Follow || _State == EState.FollowInteract || _State == EState.Adopted) {
				Vector3 pos = Headliner.CMStreetLogic.PlayerGO.transform.position;
				// Keeps the dog on its own z, so it follows the player only along the other axes.
				pos.z = transform.position.z;
				_myNavMeshAgent.isStopped = false;
				_myNavMeshAgent.destination = pos;
			}


			// Update me animations
			if (_myAnimator) {
				// Speed as a fraction of the agent's configured speed; for example, velocity 1.5
				// with speed 3 gives 0.5, above the 0.1 idle threshold.
				float animMovNormValue = _myNavMeshAgent.velocity.magnitude / _myNavMeshAgent.speed;
				_myAnimator.SetFloat("Move", animMovNormValue);
				if (_State != EState.Convo && _State != EState.Rejected) {
					if (animMovNormValue <= 0.1f) {
						_IdleTime += Headliner.CMSceneLogic.Get().SceneTimeDelta;
						// Barking needs more than 2 seconds of idling and the FollowInteract
						// state; otherwise an idle dog plays the sit clip.
						if (_IdleTime > 2 && _State == EState.FollowInteract)  {
							SetAnim ("IdleBarkingLong");
						} else {
							SetAnim ("IdleToSit");
						}
					} else {
						_IdleTime = 0;
						SetAnim ("WalkSniff");
					}
				}
			}
		}

		protected void SetAnim(string inName) {
			if (_myAnimator && _AnimCurrent != inName) {
				_AnimCurrent = inName;
				// Animator clip names carry the base prefix, so passing "WalkSniff" plays
				// "BeagleWalkSniff".
				_myAnimator.CrossFade (_AnimNameBase + inName, _AnimFadeTime);
			}
		}

		public override void OnGameTriggerEnter(Collider inCol) {
			// The trigger only counts in plain Follow, so it cannot re-run BecomeInteractable once
			// interactable or in a conversation.
			if (_State != EState.Follow)
				return;
			
			if (inCol.gameObject == _InterctStartTrigger) {
				BecomeInteractable ();
			}
		}

		public void OnConvoStarted() {
			ChangeState (EState.Convo);
			SetAnim ("IdleToSit");
		}
		public void MsgFungusConvoEnded(Headliner.CMFungusFlowchartController.CConvoMessageParams inParams) {
			if (_State == EState.Convo) {
				// Assigned directly rather than through ChangeState, so _StateStartTime keeps the
				// value set when the conversation began.
				_State = CMHeadlinerEp2ScenarioProgress.Get ().Vars._DogAdopted ? EState.Adopted : EState.Rejected;
			}
		}

		protected void ChangeState(EState inState) {
			_StateStartTime = Headliner.CMStreetLogic.Get ().SceneTime;
			_State = inState;
		}
		/// <summary>
		/// Enables the interact zone if one is set, then enters FollowInteract, which the movement
		/// and animation logic treats like Follow.
		/// </summary>
		protected void BecomeInteractable() {
			if (_myInteractZone) {
				_myInteractZone.SetActive (true);
			}
			ChangeState (EState.FollowInteract);
		}
	}
}
