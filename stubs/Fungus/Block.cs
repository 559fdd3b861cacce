// Stand-in for Fungus's Block: a named, ordered list of Commands on the flowchart's object, run one
// after another: each command's OnEnter, then on to the next when it calls Continue().
//
// Building one in code (as a designer does in the inspector): the Block and its Commands are all
// components on the Flowchart's GameObject; set their fields, then list the commands in order:
//     Flowchart fc = go.AddComponent<Flowchart>();
//     Block b = go.AddComponent<Block>();
//     b.BlockName = "Start";
//     Say s = go.AddComponent<Say>(); s.character = bob; s.storyText = "Hello.";
//     CallMethod done = go.AddComponent<CallMethod>(); done.targetObject = go; done.methodName = "OnFungusFinished";
//     b.CommandList.AddRange(new Command[] { s, done });
//     go.AddComponent<GameStarted>().ParentBlock = b;   // or fc.ExecuteBlock("Start")
// Indents for If/ElseIf/Else/End come from each command's OpenBlock()/CloseBlock(); nothing to set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
	public class Block : MonoBehaviour
	{
		[SerializeField] protected string blockName = "New Block";
		[SerializeField] protected List<Command> commandList = new List<Command>();

		[NonSerialized] bool _Executing;
		[NonSerialized] bool _InLoop;
		[NonSerialized] bool _Continued;
		[NonSerialized] int _NextIndex;
		[NonSerialized] int _ExecutionCount;
		[NonSerialized] Command _ActiveCommand;
		[NonSerialized] Command _JumpTarget;

		public virtual string BlockName { get { return blockName; } set { blockName = value; } }

		/// <summary>The commands this block runs, in order.</summary>
		public virtual List<Command> CommandList { get { return commandList; } }

		public virtual Command ActiveCommand { get { return _ActiveCommand; } }
		public virtual bool IsExecuting() { return _Executing; }
		public virtual int GetExecutionCount() { return _ExecutionCount; }

		public virtual Flowchart GetFlowchart()
		{
			Flowchart f = GetComponent<Flowchart>();
			return f != null ? f : GetComponentInParent<Flowchart>();
		}

		public virtual void Stop()
		{
			_Executing = false;
			_ActiveCommand = null;
			_JumpTarget = null;
		}

		// Execution ------------------------------------------------------
		internal bool StartExecution(int commandIndex)
		{
			if (_Executing) return false;
			UpdateIndentLevels();
			_Executing = true;
			++_ExecutionCount;
			_ActiveCommand = null;
			_JumpTarget = null;
			_NextIndex = commandIndex;
			_Continued = true;
			Run();
			return true;
		}

		/// <summary>Numbers the commands and sets their indents from OpenBlock/CloseBlock.</summary>
		internal void UpdateIndentLevels()
		{
			int indent = 0;
			for (int i = 0; i < commandList.Count; ++i)
			{
				Command c = commandList[i];
				if (c == null) continue;
				c.ParentBlock = this;
				c.CommandIndex = i;
				if (c.CloseBlock()) indent = Mathf.Max(indent - 1, 0);
				c.IndentLevel = indent;
				if (c.OpenBlock()) ++indent;
			}
		}

		/// <summary>A command is done: go on at nextIndex (ignored unless it is the running command).</summary>
		internal void CommandContinued(Command command, int nextIndex)
		{
			if (!_Executing || _Continued || !ReferenceEquals(command, _ActiveCommand)) return;
			_NextIndex = nextIndex;
			_Continued = true;
			Run();
		}

		/// <summary>A condition that failed sends the flow into the next ElseIf/Else, which then tests itself.</summary>
		internal void JumpInto(Command target) { _JumpTarget = target; }
		internal bool TakeJump(Command command)
		{
			bool jumped = ReferenceEquals(_JumpTarget, command);
			_JumpTarget = null;
			return jumped;
		}

		// One loop drives the commands, so a long chain of commands that continue at once doesn't nest.
		void Run()
		{
			if (_InLoop) return;
			_InLoop = true;
			try
			{
				while (_Executing && _Continued)
				{
					int i = _NextIndex;
					if (i < 0 || i >= commandList.Count)
					{
						Stop();
						break;
					}
					Command c = commandList[i];
					_NextIndex = i + 1;
					if (c == null || !c.enabled) continue;
					c.ParentBlock = this;
					c.CommandIndex = i;
					_ActiveCommand = c;
					_Continued = false;
					try
					{
						c.OnEnter();
					}
					catch (Exception ex)
					{
						// Logged, and the block goes on as if the command had finished.
						Debug.LogException(ex);
						if (_Executing && !_Continued && ReferenceEquals(c, _ActiveCommand)) _Continued = true;
					}
				}
			}
			finally
			{
				_InLoop = false;
			}
		}
	}
}
