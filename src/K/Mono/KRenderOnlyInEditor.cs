using UnityEngine;

namespace K.Mono
{
	public class KRenderOnlyInEditor : MonoBehaviour
	{
		
		// Use this for initialization
		void Start()
		{
			// Start runs only in play mode, so the mesh stays visible in the editor and is hidden
			// during play.
			MeshRenderer _mr = GetComponent<MeshRenderer>();
			if (_mr)
			{
				_mr.enabled = false;
			}
		}
		
		// Update is called once per frame
		void Update()
		{
		
		}
	}
}
