/*
 * Plays a death animation and freezes the NPC. Movement stops, and the NPC's automatic animator
 * updates stay off until exit. A random dying animation from the attacker component replaces the
 * default clip when one is listed.
 */
using UnityEngine;

namespace Headliner.AI {
public class CMStreetAI_Dead: CMStreetAI_Base {

	protected Animator _myAnimator;
	protected CMStreetCompAttacker _myAttacker;

	public string _AnimName = "Dying0";
	public float _AnimFadeTime = 0.01f;

	public override void OnInitialize() {
		
		base.OnInitialize();
		
		_myAnimator = GetComponent<Animator>();		
		_myAttacker = GetComponent<CMStreetCompAttacker>();
	}
	
	public override void OnEnter() {
				
		base.OnEnter();
		
		_myNPC.StopCurrentMovement();
		_myNPC._AutoUpdateAnimator = false;
		
		if (_myAttacker && _myAttacker._DyingAnimNames != null && _myAttacker._DyingAnimNames.Length > 0) {
			_AnimName = K.Utils.ArrayRandomElement(_myAttacker._DyingAnimNames);
		}
		
		if (_myAnimator && !string.IsNullOrEmpty(_AnimName)) {
		   // Play, rather than CrossFade, starts the clip directly at normalized time 0 on layer
		   // 0.
		   _myAnimator.Play(_AnimName, 0, 0f);
		}
		
	}

	public override void OnExit() {
	
		base.OnExit();
		
		_myNPC._AutoUpdateAnimator = true;
	}

	public override void OnUpdate() {
	
		base.OnUpdate();
	}
}

}
