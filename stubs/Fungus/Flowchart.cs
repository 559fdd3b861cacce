// Stand-in for Fungus's Flowchart: holds the Blocks (components on its object) and the Variables, and
// executes blocks by name or reference.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Fungus
{
	public class Flowchart : MonoBehaviour
	{
		[SerializeField] protected List<Variable> variables = new List<Variable>();

		/// <summary>The flowchart's variables; a variable added as a component must also be listed here.</summary>
		public virtual List<Variable> Variables { get { return variables; } }

		// Blocks ---------------------------------------------------------
		public virtual Block FindBlock(string blockName)
		{
			foreach (Block b in GetComponents<Block>())
			{
				if (b.BlockName == blockName) return b;
			}
			return null;
		}

		public virtual bool ExecuteBlock(string blockName)
		{
			Block block = FindBlock(blockName);
			if (block == null)
			{
				Debug.LogWarning("Flowchart " + gameObject.name + ": no block named " + blockName);
				return false;
			}
			return ExecuteBlock(block);
		}

		/// <summary>Runs the block from its first command; false when it is already executing.</summary>
		public virtual bool ExecuteBlock(Block block)
		{
			if (block == null) return false;
			return block.StartExecution(0);
		}

		public virtual bool HasExecutingBlocks()
		{
			foreach (Block b in GetComponents<Block>())
			{
				if (b.IsExecuting()) return true;
			}
			return false;
		}

		public virtual void StopAllBlocks()
		{
			foreach (Block b in GetComponents<Block>()) b.Stop();
		}

		// Variables ------------------------------------------------------
		public virtual bool HasVariable(string key) { return GetVariable(key) != null; }

		public virtual Variable GetVariable(string key)
		{
			foreach (Variable v in variables)
			{
				if (v != null && v.Key == key) return v;
			}
			return null;
		}

		public virtual void SetBooleanVariable(string key, bool value) { SetVariable<BooleanVariable, bool>(key, value); }
		public virtual void SetIntegerVariable(string key, int value) { SetVariable<IntegerVariable, int>(key, value); }
		public virtual void SetFloatVariable(string key, float value) { SetVariable<FloatVariable, float>(key, value); }
		public virtual void SetStringVariable(string key, string value) { SetVariable<StringVariable, string>(key, value); }

		protected void SetVariable<TVariable, T>(string key, T value) where TVariable : VariableBase<T>
		{
			TVariable v = GetVariable(key) as TVariable;
			if (v == null)
			{
				Debug.LogWarning("Flowchart " + gameObject.name + ": no " + typeof(T).Name + " variable named " + key);
				return;
			}
			v.Value = value;
		}

		/// <summary>Replaces each {$Key} in the text with that variable's value.</summary>
		public virtual string SubstituteVariables(string input)
		{
			if (string.IsNullOrEmpty(input) || !input.Contains("{$")) return input;
			foreach (Variable v in variables)
			{
				if (v == null || string.IsNullOrEmpty(v.Key)) continue;
				input = input.Replace("{$" + v.Key + "}", System.Convert.ToString(v.BoxedValue, CultureInfo.InvariantCulture));
			}
			return input;
		}
	}
}
