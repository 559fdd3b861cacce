/*
 * Idle state that halts navigation and rolls, on each entry, whether the NPC smokes, watches the
 * player or faces the camera. It sets the animator to a standing idle or a custom state. Each
 * update then re-applies the smoking flag and turns the NPC according to the rolled choices and an
 * optional object to face.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI {
public class CMStreetAI_Idle: CMStreetAI_Base {

	public float _SetSmokingChance = -1f;
	public float _SetWatchPlayerChance = -1f;
	public float _SetFaceCameraChance = -1f;

	[Header("Face Direaction")]
	public bool _ShouldFaceObject;
	public GameObject _ObjectToFace;

	protected bool _IsSmoking;
	protected bool _ShouldWatchPlayer;
	protected bool _ShouldFaceCamera;
	protected NavMeshAgent _myNavMeshAgent;
	protected Animator _myAnimator;

	public string _CustomAnimation = string.Empty;

	/// <summary>
	/// Overrides the rolled watch choice until the next entry rolls it again.
	/// </summary>
	public void SetWatchPlayer(bool inShouldIt) {
		_ShouldWatchPlayer = inShouldIt;
	}

	public override void OnInitialize() {
		
		base.OnInitialize();
		
		_myAnimator = GetComponent<Animator>();
		_myNavMeshAgent = GetComponent<NavMeshAgent>();
	}

	public override void OnEnter() {
	
		base.OnEnter();

		if (_myNavMeshAgent != null && _myNavMeshAgent.enabled) {
			_myNavMeshAgent.ResetPath();
			_myNavMeshAgent.isStopped = true;
		}

		_IsSmoking = K.Math.Chance(_SetSmokingChance);
		_ShouldWatchPlayer = K.Math.Chance(_SetWatchPlayerChance);
		_ShouldFaceCamera = K.Math.Chance(_SetFaceCameraChance);

		if (_myAnimator) {
			
			if (!string.IsNullOrEmpty(_CustomAnimation))
				_myAnimator.CrossFade(_CustomAnimation, 0.10f);
			else
				_myAnimator.CrossFade("Idle", 0.10f);
			
			_myAnimator.SetFloat("Forward", 0f);
			_myAnimator.SetFloat("Turn", 0f);
			_myAnimator.SetBool("Crouch", false);
			_myAnimator.SetBool("OnGround", true);
			_myAnimator.SetBool("IsSmoking", _IsSmoking);
		}
	}

	public override void OnUpdate() {
	
		base.OnUpdate();
		
		if (_myAnimator) {
			_myAnimator.SetBool("IsSmoking", _IsSmoking);
		}
        
		if (_ShouldWatchPlayer && CMStreetLogic.PlayerGO) {
		
			// Dividing the agent's angular speed by 360 and doubling it gives the
			// radians-per-second rate that RotateTowards receives. For example, 120 gives about
			// 0.67, and with no agent the rate is 2.
			float turnSpeed = _myNavMeshAgent ? (_myNavMeshAgent.angularSpeed / 360f) : 1f;
			
			float maxAngleForFrame = turnSpeed * 2f * CMSceneLogic.Get().SceneTimeDelta;
			
			Vector3 directionToPlayer = CMStreetLogic.Get().VecToPlayer(this.gameObject, true);
			
			Vector3 newDir = Vector3.RotateTowards(this.gameObject.transform.forward, directionToPlayer, maxAngleForFrame, 0f);
        
			this.gameObject.transform.rotation = Quaternion.LookRotation(newDir);
		
		}


		// Camera facing runs after the watch turn and replaces that rotation in the same frame
		// when both are set.
		if (_ShouldFaceCamera && Camera.main) {
			transform.LookAt(Camera.main.transform);
		}


		// Runs last, so it turns one more step from whatever rotation the earlier blocks left this
		// frame.
		if (_ShouldFaceObject && _ObjectToFace ) {
			
			float turnSpeed = _myNavMeshAgent ? (_myNavMeshAgent.angularSpeed / 360f) : 1f;
			
			float maxAngleForFrame = turnSpeed * 2f * CMSceneLogic.Get().SceneTimeDelta;
			
			Vector3 directionToObject = (_ObjectToFace.transform.position - transform.position).normalized;                        
			
			Vector3 newDir = Vector3.RotateTowards(this.gameObject.transform.forward, directionToObject, maxAngleForFrame, 0f);
        
			this.gameObject.transform.rotation = Quaternion.LookRotation(newDir);
			
		}

	}

}

}
