// Stand-in for Fungus's GameStarted event handler: runs its block once, on the first frame its
// flowchart is enabled and active (a conversation's controller keeps the flowchart disabled until Start).
using UnityEngine;

namespace Fungus
{
	public class GameStarted : EventHandler
	{
		[System.NonSerialized] bool _Fired;

		protected virtual void Update()
		{
			if (_Fired || parentBlock == null) return;
			Flowchart flowchart = parentBlock.GetFlowchart();
			if (flowchart == null || !flowchart.isActiveAndEnabled) return;
			_Fired = true;
			ExecuteBlock();
		}
	}
}
