// Stand-in for Fungus's Command: one step of a Block, a component on the flowchart's object. The block
// calls OnEnter; the command calls Continue() when it is done, at once or later.
using UnityEngine;

namespace Fungus
{
	public abstract class Command : MonoBehaviour
	{
		[SerializeField] protected Block parentBlock;

		/// <summary>The block that lists this command (found among the blocks on this object when not set).</summary>
		public virtual Block ParentBlock
		{
			get
			{
				if (parentBlock == null)
				{
					foreach (Block b in GetComponents<Block>())
					{
						if (b.CommandList.Contains(this))
						{
							parentBlock = b;
							break;
						}
					}
				}
				return parentBlock;
			}
			set { parentBlock = value; }
		}

		/// <summary>This command's place in its block's list.</summary>
		public virtual int CommandIndex { get; set; }

		/// <summary>How deep in If/Else structure this command sits (set by its block).</summary>
		public virtual int IndentLevel { get; set; }

		public virtual Flowchart GetFlowchart()
		{
			Block b = ParentBlock;
			if (b != null) return b.GetFlowchart();
			return GetComponent<Flowchart>();
		}

		public virtual void OnEnter() { }

		/// <summary>Done: the block goes on to the next command.</summary>
		public virtual void Continue() { Continue(CommandIndex + 1); }

		/// <summary>Done: the block goes on at the given command.</summary>
		public virtual void Continue(int nextCommandIndex)
		{
			Block b = ParentBlock;
			if (b != null) b.CommandContinued(this, nextCommandIndex);
		}

		public virtual void StopParentBlock()
		{
			Block b = ParentBlock;
			if (b != null && ReferenceEquals(b.ActiveCommand, this)) b.Stop();
		}

		public virtual string GetSummary() { return ""; }
		public virtual Color GetButtonColor() { return Color.white; }

		/// <summary>True when the commands after this one are indented under it (If, ElseIf, Else).</summary>
		public virtual bool OpenBlock() { return false; }

		/// <summary>True when this command ends the indented commands before it (ElseIf, Else, End).</summary>
		public virtual bool CloseBlock() { return false; }
	}
}
