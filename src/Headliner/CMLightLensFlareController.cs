/*
 * Turns the object toward the main camera every frame. When an offset is set, it also places the
 * object that far from its start position along that direction.
 */
using UnityEngine;

namespace Headliner
{
	public class CMLightLensFlareController : MonoBehaviour
	{
		protected Vector3 _SpawnPos;
		public float _OffsetTowardsCamera = 0;

		void Start()
		{
			_SpawnPos = transform.position;
		}
		void Update()
		{
			transform.LookAt(Camera.main.transform.position);
			if (_OffsetTowardsCamera != 0)
			{
				transform.position = _SpawnPos + transform.forward * _OffsetTowardsCamera;
			}
		}
	}
}
