/*
 * Gives the background layers a parallax effect. Each frame, every plane's x is set to the main
 * camera's x times that plane's multiplier, while its y and z are left as they are. A multiplier
 * of 0 pins a layer in place, and 1 makes it move with the camera.
 */
using UnityEngine;

namespace Headliner
{
	public class CMStreetBackground : MonoBehaviour
	{
		public GameObject _FrontPlane;
		public GameObject _BackPlane;
		public GameObject _StarsPlane;
		Camera _Camera;
		public GameObject _MoonPlane;

		[Range(-3.0f, 3.0f)]
		public float _FrontMul = 0.4f;
		[Range(-3.0f, 3.0f)]
		public float _BackMul = 0.3f;
		[Range(-3.0f, 3.0f)]
		public float _StarsMul = 0.3f;
		[Range(-3.0f, 3.0f)]
		public float _MoonMul = 0.3f;

		void Start()
		{
			// The camera is looked up once here, so a main camera swapped in later is not
			// followed.
			_Camera = Camera.main;
		}

		void Update()
		{
			Vector3 camPos = _Camera.transform.position;
			_FrontPlane.transform.position = new Vector3(camPos.x * _FrontMul, _FrontPlane.transform.position.y, _FrontPlane.transform.position.z);
			_BackPlane.transform.position = new Vector3(camPos.x * _BackMul, _BackPlane.transform.position.y, _BackPlane.transform.position.z);
			_StarsPlane.transform.position = new Vector3(camPos.x * _StarsMul, _StarsPlane.transform.position.y, _StarsPlane.transform.position.z);
			_MoonPlane.transform.position = new Vector3(camPos.x * _MoonMul, _MoonPlane.transform.position.y, _MoonPlane.transform.position.z);
		}
    }
}
