/*
 * Each frame copies the main camera's field of view and rotation onto a second camera, so that
 * camera turns with the view but keeps its own position.
 */
using UnityEngine;

namespace K
{
	public class KSkyboxController : MonoBehaviour 
	{
		public Camera	_myCamera;

		protected Camera _MainCamera;

		private void Update()
		{
			// The lookup is retried every frame until a MainCamera-tagged object exists, and each
			// failed frame logs an error.
			if (_MainCamera == null)
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				if (go == null)
				{
					Log.Error("SkyBox Controller failed to find MainCamera");
					return;
				}
				_MainCamera = go.GetComponent<Camera>();
			}

			if (_myCamera == null)
			{
				return;
			}

			_myCamera.fieldOfView	= _MainCamera.fieldOfView;
			_myCamera.transform.rotation = _MainCamera.transform.rotation;
		}
	}
}
