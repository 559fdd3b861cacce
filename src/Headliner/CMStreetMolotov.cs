/*
 * Throwable bottle that can be held, dropped, thrown with physics, or thrown at a target along a
 * scripted arc. OnGameUpdate does nothing while the bottle is held. Otherwise, reaching _FloorY or
 * finishing the targeted flight calls Explode, which spawns effects, optional vibration and a
 * fire, then destroys the bottle. The fire prefab depends on a floor hit or on the target's
 * CStreetMolotovTarget. The rigidbody is kinematic while held or flying to a target, and dynamic
 * when dropped or thrown with velocity.
 */
using UnityEngine;

namespace Headliner
{
	public class CMStreetMolotov : CMStreetEntityBase, IStreetThrowable
	{
		protected Rigidbody _myRigidBody	= null;

		/////
		protected bool _IsTargetted			= false;
		protected GameObject _ThrowTarget		= null;
		protected Vector3 _ThrowStartPosition;

		/////
		[Header("Settings")]
		public Vector3 _AngularVelocity		= new Vector3( 0f, 0f, -240f );
		public float _TargettedFlyDuration	= 2f;
		public float _TargettedFlyArc		= 10f;
		public float _FloorY				= 0f;
		public bool _OnExplodeVibrate		= true;

		/////
		protected float _ThrowStartTime		= -1f;

		//////////
		[Header("Explosion!")]
		public GameObject _vfxExplode;
		public GameObject _sfxExplode;

		/////
		[Header("Fire!")]
		public bool _SpawnFire				= true;
		public EFireType _FireType			= EFireType.Object;
		public GameObject _FirePrefabFloor;
		public GameObject _FirePrefabObject;
		public GameObject _FirePrefabBuilding;

		/////
		public enum EFireType
		{
			None,
			Floor,
			Object,
			Building
		}
	
		/////
		[Header("Runtime")]
		public bool _IsHeld					= false;

		/////
		public override void Awake()
		{
			base.Awake();

			_myRigidBody = GetComponent<Rigidbody>();
		}

		/////
		public override void OnGameStart()
		{
			base.OnGameStart();
		}

		/////
		public override void OnGameUpdate()
		{
			if( _IsHeld )
				return;

			Vector3 myPos = gameObject.transform.position;

			// Bust at floor level
			if( myPos.y <= _FloorY )
			{
				Explode();
				return;
			}

			// Fly in and interpolate flgith between start and target destination
			if( _IsTargetted )
			{
				// Progress runs from 0 to 1 over _TargettedFlyDuration seconds of scene time.
				float progress = ( CMSceneLogic.Get().SceneTime - _ThrowStartTime ) / _TargettedFlyDuration;
				if( progress >= 1.0f )
				{
					Explode();
					return;
				}

				Vector3 targPos = _ThrowTarget.transform.position;

				float travelX = targPos.x - _ThrowStartPosition.x;
				float travelY = targPos.y - _ThrowStartPosition.y;
				float travelZ = _ThrowTarget.transform.position.z - _ThrowStartPosition.z;
				// The target position is read again each frame, so the bottle follows a moving
				// target. The path is a straight line from start to target plus a sine bump: with
				// an arc of 10 the bottle sits 10 units above the line at progress 0.5, and on the
				// line at 0 and 1.
				transform.position = _ThrowStartPosition + new Vector3( travelX, travelY, travelZ ) * progress + Vector3.up * Mathf.Sin( progress * Mathf.PI ) * _TargettedFlyArc;
				gameObject.transform.Rotate( _AngularVelocity * CMSceneLogic.Get().SceneTimeDelta );
			}
		}
	
		/////
		protected void Explode()
		{
			// Spawn vfx/sfx
			if( _vfxExplode )
			{
				Instantiate( _vfxExplode, transform.position, Quaternion.identity );
			}

			if( _sfxExplode )
			{
				Instantiate( _sfxExplode, transform.position, Quaternion.identity );
			}

			if(_OnExplodeVibrate)
				HeadlinerVibrator.DoExplosion();

			// Spawn a fire if I should...
			if( _SpawnFire )
			{
				// Setup default modifer values
				float fireSredIncrease = 1.0f;
				Vector3 myPos = gameObject.transform.position;

				// Switch to floor type if we are below a threshold
				if( myPos.y <= _FloorY && _FirePrefabFloor )
				{
					_FireType = EFireType.Floor;
				}
				// We hit an object!
				else
				{
					if( _IsTargetted )
					{
						CStreetMolotovTarget mt = _ThrowTarget.GetComponent<CStreetMolotovTarget>();
						if( mt )
						{
							_FireType = mt._FireType;

							// Add modifers from zoomitems
							fireSredIncrease = mt.transform.localScale.x;
						}
					}
				}

				// Spawn the apropriate FirePrefab
				GameObject fireGO = null;

				if( _FireType == EFireType.Floor && _FirePrefabFloor )
				{
					fireGO = Instantiate( _FirePrefabFloor, transform.position, Quaternion.identity );
				}
				else if( _FireType == EFireType.Object && _FirePrefabObject )
				{
					fireGO = Instantiate( _FirePrefabObject, transform.position, Quaternion.identity );
				}
				else if( _FireType == EFireType.Building && _FirePrefabBuilding )
				{
					fireGO = Instantiate( _FirePrefabBuilding, transform.position, Quaternion.identity );
				}

				// When the chosen type is None or has no prefab, fireGO stays null and no fire
				// spawns.
				if( fireGO )
				{
					CMStreetFire sf = fireGO.GetComponent<CMStreetFire>();
					if( sf )
					{
						// Add modifiers from the zoomitems
						sf._SpreadWidth *= fireSredIncrease;
					}
				}
			}
		
			// Destroy me!
			GameObject.Destroy( gameObject );
		}

		//////////
		/////
		public void SetHeld( GameObject inOwner )
		{
			_IsHeld = true;

			if( _myRigidBody )
			{
				_myRigidBody.isKinematic = true;
			}
		}
	
		/////
		public void DropThrowable( GameObject inOwner )
		{
			_IsHeld = false;

			if( _myRigidBody )
			{
				_myRigidBody.isKinematic = false;
			}
		}

		/////
		public void ThrownWithVelocity( Vector3 inVelocity, Vector3 inAngularVelocity )
		{
			_IsHeld			= false;
			_IsTargetted	= false;

			_ThrowStartTime			= CMSceneLogic.Get().SceneTime;
			_ThrowStartPosition		= gameObject.transform.position;

			if( _myRigidBody )
			{
				// Turning kinematic off hands the flight to physics with the given velocity.
				_myRigidBody.isKinematic = false;
				_myRigidBody.velocity = inVelocity;
				_myRigidBody.angularVelocity = _AngularVelocity * Mathf.Deg2Rad;
			}
		}

		/////
		public void ThrownAt( GameObject inTarget )
		{
			_IsHeld			= false;
			_IsTargetted	= true;
			_ThrowTarget	= inTarget;
			_ThrowStartTime	= CMSceneLogic.Get().SceneTime;
			_ThrowStartPosition = gameObject.transform.position;

			if( _myRigidBody )
			{
				// Kinematic keeps physics from moving the bottle while OnGameUpdate sets its
				// position along the arc.
				_myRigidBody.isKinematic = true;
				_myRigidBody.angularVelocity = _AngularVelocity * Mathf.Deg2Rad;
			}
		}
	}
}
