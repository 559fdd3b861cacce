using System;

namespace K
{
	//! String to string pair stored in CMultiVarContainer's case-insensitive CMap.
	[Serializable]
	public class CIStrStrKVP : CKeyValuePair<string, string>
	{
	}
}
