// Stand-in for Fungus's BooleanData: a bool value as a command's inspector field holds it.
using System;

namespace Fungus
{
	[Serializable]
	public struct BooleanData
	{
		public bool booleanVal;

		public BooleanData(bool v) { booleanVal = v; }

		public bool Value { get { return booleanVal; } set { booleanVal = value; } }
	}
}
