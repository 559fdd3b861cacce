// Stand-in for Fungus's IntegerData: an int value as a command's inspector field holds it.
using System;

namespace Fungus
{
	[Serializable]
	public struct IntegerData
	{
		public int integerVal;

		public IntegerData(int v) { integerVal = v; }

		public int Value { get { return integerVal; } set { integerVal = value; } }
	}
}
