// Stand-in for Fungus's End: closes an If/ElseIf/Else chain.
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Flow", "End", "Marks the end of a conditional block.")]
	[AddComponentMenu("")]
	public class End : Command
	{
		public override void OnEnter() { Continue(); }

		public override bool CloseBlock() { return true; }
	}
}
