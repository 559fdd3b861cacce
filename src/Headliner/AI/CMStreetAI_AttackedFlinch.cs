using UnityEngine;

namespace Headliner.AI {
/// <summary>
/// Plays a flinch once, then resumes melee if the attacker can still attack, otherwise clears the
/// state.
/// </summary>
public class CMStreetAI_AttackedFlinch: CMStreetAI_Base {

	protected Animator _myAnimator;
			
	public string _AnimName = "AttackedFlinch0";
	public float _AnimFadeTime = 0.1f;

	public override void OnInitialize() {
		
		base.OnInitialize();
		
		_myAnimator = GetComponent<Animator>();
		// A flinch runs to completion before another state can take over.
		_CanBeInterrupted = false;
	}
	
	public override void OnEnter() {
				
		base.OnEnter();
		
		K.Log.Msg("Attacked Flinch Enter");
		
		_myNPC.StopCurrentMovement();
		_myNPC.AnimCrossFadeOrRestart(_AnimName, _AnimFadeTime);
	}

	public override void OnExit() {
	
		base.OnExit();
	}

	public override void OnUpdate() {
	
		base.OnUpdate();
		
		AnimatorStateInfo curAnimInfo = _myAnimator.GetCurrentAnimatorStateInfo(0);
		// Layer 0 normalizedTime reaching 1 in the flinch state means the clip has played through
		// once; during the fade in, the state before it is still the current one.
		if (curAnimInfo.IsName(_AnimName) && curAnimInfo.normalizedTime >= 1f) {
		
			CMStreetCompAttacker attacker = GetComponent<CMStreetCompAttacker>();
		
			if (attacker && attacker._CanAttack) {
				_myBrain.ChangeState<CMStreetAI_AttackMelee>();
			} else {
				_myBrain.ChangeState(null);
			}
			
		}
	}
}

}
