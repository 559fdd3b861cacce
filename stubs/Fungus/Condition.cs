// Stand-in for Fungus's Condition: a command that opens a branch. When its condition is false the flow
// skips to the next ElseIf/Else/End at its indent; an ElseIf/Else reached after a branch that ran skips
// to the End.
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
	public abstract class Condition : Command
	{
		protected virtual bool IsElseIf { get { return false; } }

		protected virtual bool EvaluateCondition() { return false; }
		protected virtual bool HasNeededProperties() { return true; }

		public override bool OpenBlock() { return true; }
		public override bool CloseBlock() { return IsElseIf; }
		public override Color GetButtonColor() { return new Color(253f / 255f, 253f / 255f, 150f / 255f, 1f); }

		public override void OnEnter()
		{
			Block block = ParentBlock;
			if (block == null)
			{
				Continue();
				return;
			}
			bool jumpedHere = block.TakeJump(this);

			// An ElseIf/Else reached in order: the branch above it ran, so the whole chain is done.
			if (CloseBlock() && !jumpedHere)
			{
				Continue(FindEnd(block.CommandList));
				return;
			}

			if (HasNeededProperties() && EvaluateCondition())
			{
				Continue();
				return;
			}

			int next = FindNextBranch(block.CommandList);
			if (next < block.CommandList.Count && block.CommandList[next] is Condition) block.JumpInto(block.CommandList[next]);
			Continue(next);
		}

		/// <summary>The next command at this indent that closes this branch (ElseIf, Else or End).</summary>
		int FindNextBranch(List<Command> list)
		{
			for (int i = CommandIndex + 1; i < list.Count; ++i)
			{
				Command c = list[i];
				if (c == null) continue;
				if (c.IndentLevel < IndentLevel) return i;
				if (c.IndentLevel == IndentLevel && c.CloseBlock()) return i;
			}
			return list.Count;
		}

		/// <summary>The End of this If chain.</summary>
		int FindEnd(List<Command> list)
		{
			for (int i = CommandIndex + 1; i < list.Count; ++i)
			{
				Command c = list[i];
				if (c == null) continue;
				if (c.IndentLevel < IndentLevel) return i;
				if (c.IndentLevel == IndentLevel && c.CloseBlock() && !c.OpenBlock()) return i;
			}
			return list.Count;
		}
	}
}
