// Stand-in for Fungus's StringData: a string value as a command's inspector field holds it.
using System;

namespace Fungus
{
	[Serializable]
	public struct StringData
	{
		public string stringVal;

		public StringData(string v) { stringVal = v; }

		public string Value { get { return stringVal; } set { stringVal = value; } }
	}
}
