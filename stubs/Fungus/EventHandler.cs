// Stand-in for Fungus's EventHandler: starts its block when its event happens (see GameStarted).
using UnityEngine;

namespace Fungus
{
	public class EventHandler : MonoBehaviour
	{
		[SerializeField] protected Block parentBlock;

		public virtual Block ParentBlock { get { return parentBlock; } set { parentBlock = value; } }

		public virtual bool ExecuteBlock()
		{
			if (parentBlock == null) return false;
			Flowchart flowchart = parentBlock.GetFlowchart();
			return flowchart != null && flowchart.ExecuteBlock(parentBlock);
		}
	}
}
