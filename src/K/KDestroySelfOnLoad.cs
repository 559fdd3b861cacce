using UnityEngine;

namespace K
{
	public class KDestroySelfOnLoad : MonoBehaviour
	{
		// Use this for initialization
		void Start()
		{
			// DestroyImmediate removes the object now rather than at the end of the frame.
			GameObject.DestroyImmediate(gameObject);
		}
	}
}
