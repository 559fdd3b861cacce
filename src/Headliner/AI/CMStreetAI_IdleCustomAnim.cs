/*
 * Idle state that can halt navigation and cross-fades to one randomly picked custom animation
 * state, or to the default idle when none are listed. It also resets the locomotion parameters.
 * Leaving the state lets the agent move again but does not restore the cleared path.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI {
public class CMStreetAI_IdleCustomAnim: CMStreetAI_Base {

	public string[] _CustomAnimationStates;
	public float _CrossFadeTime = 0.1f;
	public bool _RandomizeStarTime;
	public bool _StopMovement = true;
	
	protected NavMeshAgent _myNavMeshAgent;
	protected Animator _myAnimator;

	public override void OnInitialize() {
		
		base.OnInitialize();
		
		_myAnimator = GetComponent<Animator>();
		_myNavMeshAgent = GetComponent<NavMeshAgent>();
		
	}
	
	public override void OnEnter() {
	
		base.OnEnter();

		if (_myNavMeshAgent != null && _myNavMeshAgent.enabled && _StopMovement) {
			_myNavMeshAgent.ResetPath();
			_myNavMeshAgent.isStopped = true;
		}

		if (_myAnimator) {
			
			if (_CustomAnimationStates != null && _CustomAnimationStates.Length > 0)
				_myAnimator.CrossFade(K.Utils.ArrayRandomElement(_CustomAnimationStates), _CrossFadeTime, 0, _RandomizeStarTime ? UnityEngine.Random.Range(0f, 1f) : 0f);
			else
				_myAnimator.CrossFade("Idle", _CrossFadeTime);
			
			_myAnimator.SetFloat("Forward", 0f);
			_myAnimator.SetFloat("Turn", 0f);
			_myAnimator.SetBool("Crouch", false);
			_myAnimator.SetBool("OnGround", true);
			_myAnimator.SetBool("IsSmoking", false);
			
		}
	}

	public override void OnUpdate() {
	
		base.OnUpdate();
	}

	public override void OnExit() {

		base.OnExit();

		if (_myNavMeshAgent != null && _myNavMeshAgent.enabled) {
			// Un-stopping runs even when entry left the agent alone because _StopMovement was
			// false.
			_myNavMeshAgent.isStopped = false;
		}
	}

}

}
