// Stand-in for Fungus's FloatData: a float value as a command's inspector field holds it.
using System;

namespace Fungus
{
	[Serializable]
	public struct FloatData
	{
		public float floatVal;

		public FloatData(float v) { floatVal = v; }

		public float Value { get { return floatVal; } set { floatVal = value; } }
	}
}
