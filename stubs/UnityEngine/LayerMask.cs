// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and the project's layer names (Unity's
// built-in ones; an unknown name is given the next free user layer, from 8, as the project's tag
// manager would have it).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] sNames = new string[32];
		static LayerMask()
		{
			sNames[0] = "Default"; sNames[1] = "TransparentFX"; sNames[2] = "Ignore Raycast"; sNames[4] = "Water"; sNames[5] = "UI";
		}

		int _Mask;
		public int value { get { return _Mask; } set { _Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask._Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { _Mask = mask }; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int free = -1;
			for (int i = 0; i < 32; ++i)
			{
				if (sNames[i] == layerName) return i;
				if (free < 0 && i >= 8 && sNames[i] == null) free = i;
			}
			if (free >= 0) sNames[free] = layerName;
			return free;
		}
	}
}
