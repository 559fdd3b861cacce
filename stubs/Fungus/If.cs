// Stand-in for Fungus's If: compares a flowchart variable with a value (the BooleanData, IntegerData,
// FloatData or StringData matching the variable's type) and runs the indented commands when it holds.
using UnityEngine;

namespace Fungus
{
	[CommandInfo("Flow", "If", "If the test expression is true, execute the following command block.")]
	[AddComponentMenu("")]
	public class If : Condition
	{
		public Variable variable;
		public CompareOperator compareOperator = CompareOperator.Equals;
		public BooleanData booleanData;
		public IntegerData integerData;
		public FloatData floatData;
		public StringData stringData;

		protected override bool EvaluateCondition()
		{
			if (variable is BooleanVariable b) return Holds(b.Value.CompareTo(booleanData.Value));
			if (variable is IntegerVariable i) return Holds(i.Value.CompareTo(integerData.Value));
			if (variable is FloatVariable f) return Holds(f.Value.CompareTo(floatData.Value));
			if (variable is StringVariable s) return Holds(string.CompareOrdinal(s.Value ?? "", stringData.Value ?? ""));
			return false;
		}

		protected override bool HasNeededProperties() { return variable != null; }

		bool Holds(int comparison)
		{
			switch (compareOperator)
			{
				case CompareOperator.NotEquals: return comparison != 0;
				case CompareOperator.LessThan: return comparison < 0;
				case CompareOperator.GreaterThan: return comparison > 0;
				case CompareOperator.LessThanOrEquals: return comparison <= 0;
				case CompareOperator.GreaterThanOrEquals: return comparison >= 0;
				default: return comparison == 0;
			}
		}
	}
}
