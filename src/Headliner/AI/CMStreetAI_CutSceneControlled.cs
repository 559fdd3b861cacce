/*
 * Hands an NPC over to outside control: on entering it can clear and halt the navmesh path, can
 * disable the agent, and cross-fades to a configured animation state if one is named.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI {
public class CMStreetAI_CutSceneControlled: CMStreetAI_Base {

	public bool _StopNavMeshAgent = true;
	public bool _DisableNavMeshAgent = false;

	[Header("On Enter...")]
	public string _AnimStateOnEnter;

	protected NavMeshAgent _myNavMeshAgent;
	protected Animator _myAnimator;

	public override void OnInitialize() {

		base.OnInitialize();

		_myAnimator = GetComponent<Animator>();
		_myNavMeshAgent = GetComponent<NavMeshAgent>();
	}

	public override void OnEnter() {

		base.OnEnter();

		if (_myNavMeshAgent) {
			if (_StopNavMeshAgent) {
				// Clearing the path means that un-stopping the agent later does not resume the old
				// destination.
				_myNavMeshAgent.ResetPath();
				_myNavMeshAgent.isStopped = true;
			}
			if (_DisableNavMeshAgent) {
				_myNavMeshAgent.enabled = false;
			}
		}

		if (!string.IsNullOrEmpty(_AnimStateOnEnter) && _myAnimator) {
			_myAnimator.CrossFade(_AnimStateOnEnter, 0.1f);
		}

	}

}

}
