using System;

namespace K
{
	//! Serializable pair of two values, e.g. a min/max range.
	[Serializable]
	public class CPair<TFirst, TSecond>
	{
		public TFirst		_First;
		public TSecond		_Second;

		public CPair(TFirst inFirst, TSecond inSecond)
		{
			_First = inFirst;
			_Second = inSecond;
		}
	}
}
