/*
 * Street companion state machine that waits until the player is within _FollowStartDistance, then
 * follows the player by retargeting its NavMeshAgent every frame. It becomes interactable,
 * activating _myInteractZone, either after following for _InteractStartWaitTime seconds or on
 * touching _InterctStartTrigger. A conversation moves it to Convo, and when the Fungus
 * conversation ends the scenario flag _DronnoAdopted picks Adopted, which keeps following, or
 * Rejected, which no longer retargets.
 */
using Headliner;
using UnityEngine;
using UnityEngine.AI;
namespace HeadlinerEp2.AI {
	public class CMHeadlinerEp2StreetAI_Dronno_Streets : Headliner.AI.CMStreetAI_Base {
		public enum EState {
			Wait,
			Follow,
			FollowInteract,
			Convo,
			Adopted,
			Rejected
		}
		public float _FollowStartDistance = 3.0f;
		/// <summary>
		/// Zero or below turns off the timed path, leaving only the trigger.
		/// </summary>
		public float _InteractStartWaitTime = -1.0f;
		public GameObject _InterctStartTrigger;
		public GameObject _myInteractZone;
		protected EState _State;
		protected float _StateStartTime;
		protected NavMeshAgent _myNavMeshAgent;
		protected float _IdleTime;
		public override void OnEnter() {
			base.OnEnter();
			_myNavMeshAgent = GetComponent<NavMeshAgent>();
		}
		public override void OnUpdate() {
			base.OnUpdate();
			switch (_State) {
				case EState.Wait: {
						if (CMStreetLogic.Get().DistanceToPlayer(gameObject) < _FollowStartDistance) { ChangeState(EState.Follow); }
						break;
					}
				case EState.Follow: {
						if (_InteractStartWaitTime > 0 && CMStreetLogic.Get().SceneTime - _StateStartTime > _InteractStartWaitTime) { BecomeInteractable(); }
						break;
					}
			}
			if (_State == EState.Follow || _State == EState.FollowInteract || _State == EState.Adopted) { _myNavMeshAgent.destination = CMStreetLogic.PlayerGO.transform.position; }
		}
		public override void OnGameTriggerEnter(Collider inCol) {
			if (_State != EState.Follow) { return; }
			if (inCol.gameObject == _InterctStartTrigger) { BecomeInteractable(); }
		}
		public void OnConvoStarted() { ChangeState(EState.Convo); }
		public void MsgFungusConvoEnded(CMFungusFlowchartController.CConvoMessageParams inParams) { if (_State == EState.Convo) { _State = CMHeadlinerEp2ScenarioProgress.Get().Vars._DronnoAdopted ? EState.Adopted : EState.Rejected; } }
		protected void ChangeState(EState inState) {
			// The Follow timer measures against this start time.
			_StateStartTime = Headliner.CMStreetLogic.Get().SceneTime;
			_State = inState;
		}
		protected void BecomeInteractable() {
			if (_myInteractZone) { _myInteractZone.SetActive(true); }
			ChangeState(EState.FollowInteract);
		}
	}
}
