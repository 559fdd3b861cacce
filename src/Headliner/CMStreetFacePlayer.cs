/*
 * On each game update, turns the object toward the player by at most _AngularSpeed degrees per
 * second of scene time.
 */
using UnityEngine;

namespace Headliner
{
	public class CMStreetFacePlayer : CMBaseBehaviour
	{
		public float _AngularSpeed = 360.0f;
		public bool _LockToLeftRight = true;

		public override void OnGameUpdate()
		{
			base.OnGameUpdate();

			// move and animate
			if (CMStreetLogic.PlayerGO)
			{
				float maxDelta = _AngularSpeed * Mathf.Deg2Rad * CMSceneLogic.Get().SceneTimeDelta;
				Vector3 desiredDir = CMStreetLogic.Get().VecToPlayer(gameObject, true);
				// Copying the current forward's y keeps the object from pitching toward the
				// player, so it only turns sideways.
				if (_LockToLeftRight)
					desiredDir.y = transform.forward.y;
				// RotateTowards takes radians, so the speed in degrees is converted first.
				Vector3 newForward = Vector3.RotateTowards(transform.forward, desiredDir, maxDelta, 0.0f);
				transform.rotation = Quaternion.LookRotation(newForward);
			}
		}
	}
}
