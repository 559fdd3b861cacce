/*
 * Makes an NPC trail the player along the x axis while the gap lies between a stopping distance
 * and a follow threshold, and otherwise turns it in place toward the player. An optional follow
 * duration counts down only while following. Once it runs out, the NPC stays put but keeps turning
 * toward the player.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI {
public class CMStreetAI_FollowPlayer: CMStreetAI_Base {

	public float _DistanceTresholdToFollow = 10f;
	public float _StoppingDistance = 1f;
	public float _FollowDuration = -1f;
	public bool _CanRun = false;
	public bool _FreezeZ = true;
	public bool _IsDrunk = false;

	protected NavMeshAgent _myNavMeshAgent;
	protected Animator _myAnimator;
	protected bool _StopFollowing = false;

	public override void OnInitialize() {
		
		base.OnInitialize();
		
		_myAnimator = GetComponent<Animator>();
		_myNavMeshAgent = GetComponent<NavMeshAgent>();
		
		// Scales both distances once per instance by a random factor of 0.75 to 1.25, so a
		// threshold of 10 becomes anything from 7.5 to 12.5.
		_DistanceTresholdToFollow *= UnityEngine.Random.Range(.75f, 1.25f);
		_StoppingDistance *= UnityEngine.Random.Range(.75f, 1.25f);
		
	}
	
	public override void OnEnter() {
				
		base.OnEnter();
		
		_myNPC.StopCurrentMovement();
				
		if (_myAnimator) {
			
			if (_IsDrunk)
				_myAnimator.CrossFade("DrunkIdle", 0.1f);
			else
				_myAnimator.CrossFade("Idle", 0.1f);
			
		}
		
	}

	public override void OnUpdate() {
	
		base.OnUpdate();
	
		float xToPlayer = CMStreetLogic.Get().VecXToPlayer(this.gameObject);
		float absX = Mathf.Abs(xToPlayer);
		
		if (!_StopFollowing && absX > _StoppingDistance && absX < _DistanceTresholdToFollow) {
			
			if (_FollowDuration > 0f) {
				
				_FollowDuration -= CMSceneLogic.Get().SceneTimeDelta;
					
				if (_FollowDuration <= 0f) {	
						
					// Only stops following, does not change the state
					_StopFollowing = true;
					return;
				}
			}
			
			_myNavMeshAgent.isStopped = false;
			
			// The target point sits one unit from the player, offset by the sign of the x gap.
			float targetX = CMStreetLogic.PlayerGO.transform.position.x  - Mathf.Sign(xToPlayer);
			
			Vector3 targetPos = new Vector3(targetX, transform.position.y, _FreezeZ ? transform.position.z : CMStreetLogic.PlayerGO.transform.position.z);
			
			// Running is allowed only beyond half the follow threshold, for example beyond 5 units
			// with a threshold of 10.
			_myNPC.WalkTo(targetPos, _CanRun && absX > (_DistanceTresholdToFollow / 2f));
			
		} else {
			
			_myNPC.RotateToPlayerIncremental();

		}
		
	}
}

}
