/*
 * Runs a ranged attack state for an NPC that moves along the x axis into shooting distance of the
 * attacker component's target, turns toward it and fires on a cooldown. A shot spawns an optional
 * effect and bark at once. Damage is applied later through Invoke, so it lands after a delay and
 * only if a target still exists then. The state ends when the attacker component or a living
 * target is missing.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Headliner.AI {
public class CMStreetAI_AttackRanged_Drone: CMStreetAI_Base {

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
	protected float _AttackTimer = 0f;
		
	public float _ShootDistance = 2f;
	public float _AttackCooldown = 3f;
	public GameObject _ShootVFX;
	public Vector3 _ShootVFXOffset = new Vector3(0, 2f, 0);
	public float _Damage = 2f;
	public float _ShootInflicDamageDelay = 0.5f;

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
		
		K.Log.Msg("Drone entering Ranged Attack");
				
		if (_myAttacker == null) {
			K.Log.ErrorOnce(K.Unity.GetHierarchicalName(gameObject) + " entered attack state, but it does not have CMStreetCompAttacker!");			
			_myBrain.ChangeState(null);
			return;
		}

		if (_myAttacker._AttackTarget == null) {
			K.Log.ErrorOnce(K.Unity.GetHierarchicalName(gameObject) + " entered attack state without a target!");
			_myBrain.ChangeState(null);
			return;
		}
		
		// Starting at the full cooldown means the first shot comes no sooner than one cooldown
		// after entering.
		_AttackTimer = _AttackCooldown;
		
		if (_myBubbleSpeaker) {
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
		
		// The timer also runs down while walking. A 4 s approach with a 3 s cooldown leaves it at
		// -1, so the NPC fires on its first frame in range.
		_AttackTimer -= CMSceneLogic.Get().SceneTimeDelta;
		
		float xdist = Mathf.Abs(this.gameObject.transform.position.x - AttackTarget.gameObject.transform.position.x);
	
		if (xdist > _ShootDistance) {
		
			_myNPC.WalkTo(AttackTarget.gameObject.transform.position, true);
			
		} else {
		
			_myNPC.StopCurrentMovement();
			_myNPC.RotateToIncremental(AttackTarget.transform.position);
	
			if (_AttackTimer <= 0f) {
				
				_AttackTimer = _AttackCooldown;

				if (_ShootVFX) {
					// The offset is in local space, so the default (0, 2, 0) places the effect 2
					// units along the NPC's own up axis.
					Vector3 showVfxPos = transform.TransformPoint(_ShootVFXOffset);
					GameObject.Instantiate(_ShootVFX, showVfxPos, transform.rotation);
				}

				if (_mySpeaker) {
					_mySpeaker.PlayBark("shoot");
				}

				Invoke("InflictDamageDelayed", _ShootInflicDamageDelay);
				
			}
			
		}
		
	}

	protected void InflictDamageDelayed() {
		// The target is read again when the delayed call runs, so the damage goes to whatever
		// target is current at that moment.
		if (AttackTarget) {
			AttackTarget.ReceiveDamage(_Damage, "ranged", _myAttacker);
		}
	}

 }

}
