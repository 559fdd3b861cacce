/*
 * When enabled, takes the street camera follower on the main camera, marks it hijacked and gives
 * it a fixed offset. When disabled with restoring on, it releases the hijack. If no controller is
 * found, both paths only set their done flags.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Headliner
{
	public class CMOnActiveCameraHijack : CMBaseBehaviour
	{

		protected bool _HasActivated;
		protected bool _HasDeactivated;
		[Header("Camera Settings")]
		public Vector3 _CamOffset = Vector3.zero;
		public bool _ActivateOnlyOnce = true;
		public bool _RestoreNormalAfterDeactivate = true;

		protected CMStreetCameraFollow _CameraController;

		public override void OnEnable()
		{
			base.OnEnable();
			if (_HasActivated && _ActivateOnlyOnce)
				return;

			_HasActivated = true;
			if (Camera.main)
			{
				_CameraController = Camera.main.GetComponent<CMStreetCameraFollow>();
			}
			if (_CameraController == null)
				return;

			_CameraController.SetIsHijacked(true);
			_CameraController.SetDesiredOffset(_CamOffset);


		}
		public override void OnDisable()
		{
			if (_HasDeactivated && _ActivateOnlyOnce)
				return;

			_HasDeactivated = true;

			// The controller is set only in OnEnable, so a disable with no successful enable
			// before it returns here.
			if (_CameraController == null)
				return;

			if (_RestoreNormalAfterDeactivate)
			{
				_CameraController.SetIsHijacked(false);
			}
		}
	}
}
