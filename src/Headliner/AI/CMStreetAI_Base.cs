/*
 * Shared base for NPC AI states: it caches the NPC and brain components on initialize, logs
 * lifecycle calls when the brain's debug flag is set, and reports whether the state may be
 * interrupted.
 */
using UnityEngine;

namespace Headliner.AI {
public class CMStreetAI_Base: CMBaseBehaviour {

	protected CMStreetCompAIBrain _myBrain;
	protected CMStreetNPC _myNPC;
	
	public bool _CanBeInterrupted = true;

	public bool CanBeInterrupted() {
		return _CanBeInterrupted;
	}

	public virtual void OnInitialize() {

		_myNPC = GetComponent<CMStreetNPC>();
		_myBrain = GetComponent<CMStreetCompAIBrain>();
			
		if (_myBrain._DebugLog) Log("OnInitilize() ");
	}

	public virtual void OnEnter() {
        
        if (_myBrain._DebugLog) Log("OnEnter() ");
	}

	public virtual void OnUpdate() {
		
	}

	public virtual void OnExit() {

        if (_myBrain._DebugLog) Log("OnExit() ");
    }

}

}
