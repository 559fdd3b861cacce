/*
 * Base for street entities: gives each instance a new GUID string and records its transform at
 * game start, so subclasses and other code can read where it spawned.
 */
using System;
using UnityEngine;

namespace Headliner
{
	////////////////////////////////////////////////////////////////////////////////
	public class CMStreetEntityBase : CMBaseBehaviour
	{
		//////////
		public string _GUID					= Guid.NewGuid().ToString();

		//////////
		protected Vector3 _SpawnPos;
		protected Quaternion _SpawnRot;
		protected Vector3 _SpawnScale;

		////////////////////////////////////////////////////////////////////////////////
		public Vector3 SpawnPos { get { return _SpawnPos; } }
		public Quaternion SpawnRot	{ get { return _SpawnRot; } }
		public Vector3 SpawnScale { get { return _SpawnScale; } }

		/////
		public override void OnGameStart()
		{
			base.OnGameStart();

			// Recorded in OnGameStart rather than Awake, so this is the pose at game start: world
			// position and rotation, but local scale.
			_SpawnPos = transform.position;
			_SpawnRot = transform.rotation;
			_SpawnScale = transform.localScale;
		}
	}
}
