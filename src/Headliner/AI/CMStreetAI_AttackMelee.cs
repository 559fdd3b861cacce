/*
 * Runs a melee attack state for an NPC, with the attacker component supplying the target, damage,
 * interval, reach and animation names. It ends itself when the attacker component or a living
 * target is missing. Each update first closes in along the x axis until within reach. It then
 * stops the NPC, plays a random melee animation and from then on deals damage at a fixed interval.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI {
public class CMStreetAI_AttackMelee: CMStreetAI_Base {

	protected CMStreetCompAttacker AttackTarget {
		get {
			return (!_myAttacker) ? null : _myAttacker._AttackTarget;
		}
	}

	protected CMStreetCompNPCSpeaker _mySpeaker;
	protected CMStreetCompBubbleSpeaker _myBubbleSpeaker;
	protected CMStreetCompAttacker _myAttacker;
	protected NavMeshAgent _myNavMeshAgent;
	protected Animator _myAnimator;
	/// <summary>
	/// Stays -1 until the NPC first gets within reach. Any positive value switches updates to
	/// damage ticking, and distance is not checked again in that phase.
	/// </summary>
	protected float _MeleeStartTime = -1f;
	protected float _DamageTimer = -1f;

	public override void OnInitialize() {
		
		base.OnInitialize();
		
		_myAnimator = GetComponent<Animator>();		
		_myNavMeshAgent = GetComponent<NavMeshAgent>();
		_myAttacker = GetComponent<CMStreetCompAttacker>();		
		_mySpeaker = GetComponent<CMStreetCompNPCSpeaker>();	
		_myBubbleSpeaker = GetComponent<CMStreetCompBubbleSpeaker>();

	}
	
	public override void OnEnter() {
		
		base.OnEnter();
		
		if (_myAttacker == null) {
			K.Log.ErrorOnce(K.Unity.GetHierarchicalName(gameObject) + " entered to attack state, but it does not have CMStreetCompAttacker!");			
			_myBrain.ChangeState(null);
			return;
		}
		
		_MeleeStartTime = -1f;
		_DamageTimer = -1f;

		if (_myBubbleSpeaker != null && _myBubbleSpeaker.HasBark("attack_start")) {
			_myBubbleSpeaker.PlayBark("attack_start");
		}

	}
	
	public override void OnUpdate() {

		base.OnUpdate();
		
		if (_myAttacker == null) {		
			_myBrain.ChangeState(null);			
			return;
		}

		if (AttackTarget == null || AttackTarget.IsDyingOrDead()) {
			_myAttacker.EndAttack(true);
			return;
		}
		
		if (_MeleeStartTime > 0f) {						
			
			_DamageTimer -= CMSceneLogic.Get().SceneTimeDelta;
			
			if (_DamageTimer <= 0f) {
				
				// The timer is reset before damage is dealt, which keeps a steady cadence. With an
				// interval of 1 the first hit lands one second after melee starts, then every
				// second after that.
				_DamageTimer = _myAttacker._MeleeDamageInterval;
				
				AttackTarget.ReceiveDamage(_myAttacker._MeleeDamage, "melee", _myAttacker);
				
				if (_mySpeaker)
					_mySpeaker.PlayBark("punch");
			}
			
		} else {
		
			float xdist = Mathf.Abs(this.gameObject.transform.position.x - AttackTarget.gameObject.transform.position.x);
		
			if (xdist > _myAttacker._MeleeProximity) {
				
				_MeleeStartTime = -1f;
				
				_myNPC.WalkTo(AttackTarget.gameObject.transform.position, true);
				
			} else {			
			
				_MeleeStartTime = CMSceneLogic.Get().SceneTime;			
								
				_DamageTimer = _myAttacker._MeleeDamageInterval;
			
				_myNPC.StopCurrentMovement();
				// The random normalized offset between 0 and 0.5 starts the clip part way through
				// rather than at its beginning.
				_myAnimator.CrossFade(K.Utils.ArrayRandomElement(_myAttacker._MeleeAnimNames), 0.1f, 0, UnityEngine.Random.Range(0f, 0.5f));
										
			}			
			
		}
		
	}

}

}
