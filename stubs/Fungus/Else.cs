// Stand-in for Fungus's Else: closes the branch above it and runs its own when no branch before it ran.
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Flow", "Else", "Marks the start of a command block to be executed when the preceding If statement is False.")]
	[AddComponentMenu("")]
	public class Else : Condition
	{
		protected override bool EvaluateCondition() { return true; }

		public override bool CloseBlock() { return true; }
	}
}
