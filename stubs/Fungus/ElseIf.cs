// Stand-in for Fungus's ElseIf: an If that also closes the branch above it.
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Flow", "Else If", "Marks the start of a command block to be executed when the preceding If statement is False and the test expression is true.")]
	[AddComponentMenu("")]
	public class ElseIf : If
	{
		protected override bool IsElseIf { get { return true; } }
	}
}
