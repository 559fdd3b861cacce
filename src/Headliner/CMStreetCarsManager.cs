/*
 * Runs looping street traffic between two spawn markers. OnGameStart applies config overrides,
 * creates a child container that parents every car, and with pre-warm fills the street so it is
 * not empty at start. OnGameUpdate moves each car along its direction. When a car passes beyond
 * the marker it drives toward, a replacement is spawned there heading back the other way and the
 * old car is destroyed, so the car count holds. SpawnCar instantiates cars and records them in the
 * shared list, and DisableCars tears the container down and stops updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{
	public class CMStreetCarsManager : CMBaseBehaviour
	{
		public bool _CarsEnabled							= true;

		[Header("Cars")]
		public bool _PreWarm								= true;
		public List<GameObject> _CarPrefabs					= new List<GameObject>();
		public GameObject _SpawnLeft;
		public GameObject _SpawnRight;
		public int _MaxCars									= 20;
		public float _Speed									= 10f;
		public bool _RandomizeMaterial						= true;
		public List<Material> _Materials					= new List<Material>();

		protected GameObject _CarContainerGO				= null;
		protected float _SpawnTimer							= 0f;
		protected List<CCarInfo> _Cars						= new List<CCarInfo>();

		/////
		public override void OnGameStart()
		{
			// Config values override the inspector; the inspector values only serve as defaults
			// when a key is missing.
			_CarsEnabled = Globals.sCfg.GetBool( "STREET.CarsEnabled", _CarsEnabled );
			_MaxCars = Globals.sCfg.GetInt( "STREET.CarsMaxCount", _MaxCars );

			_CarContainerGO	= new GameObject( "Cars" );
			_CarContainerGO.transform.parent = this.transform;

			// The key is read again with a default of true, so this bail-out happens only when the
			// config sets cars off; the container is already created, so DisableCars still finds
			// it.
			if( !Globals.sCfg.GetBool( "STREET.CarsEnabled", true ) )
			{
				_CarsEnabled = false;
				K.Log.Msg( "CMStreetCarsManager SKIPPING - config override" );
				return;
			}

			if( _PreWarm && _CarsEnabled )
			{
				// Pre-warm spreads half the cars from each side over 95% of the street. Example:
				// markers at x -50 and 50 with 20 max cars give length 95, step 9.5 and 10 cars
				// per side, each jittered by up to 4.75 either way.
				float totalLen = _SpawnRight.transform.position.x - _SpawnLeft.transform.position.x;
				totalLen = totalLen * 0.95f;

				float step = totalLen / ( _MaxCars / 2 );
				for( int n = 0; n < _MaxCars/2; ++n )
				{
					float x = _SpawnLeft.transform.position.x + ( step * n );
					x += UnityEngine.Random.Range( -step / 2f, step / 2f );
					SpawnCar( new Vector3( x, _SpawnLeft.transform.position.y, _SpawnLeft.transform.position.z ), 1f );
				}

				for( int n = 0; n < _MaxCars/2; ++n )
				{
					// Right-side cars are laid out from the right marker toward the left and
					// travel in -x.
					float x = _SpawnRight.transform.position.x - ( step * n );
					x += UnityEngine.Random.Range( -step / 2f, step / 2f );
					SpawnCar( new Vector3( x, _SpawnRight.transform.position.y, _SpawnRight.transform.position.z ), -1f );
				}
			}
		}

		/////
		public override void OnGameUpdate()
		{
			base.OnGameUpdate();

			if( !_CarsEnabled )
				return;

			for( int n = 0; n < _Cars.Count; ++n )
			{
				CCarInfo carInfo = _Cars[n];

				Vector3 carPos = carInfo._GameObject.transform.position;
				carPos = carPos + carInfo._Direction * carInfo._Speed * CMSceneLogic.Get().SceneTimeDelta;
				carInfo._GameObject.transform.position = carPos;

				// A car is recycled once it is 1 unit past the marker it drives toward; its
				// replacement starts at that same marker heading back, so each recycle reverses
				// the direction.
				if( ( carInfo._Direction.x < 0f && carPos.x < _SpawnLeft.transform.position.x - 1f ) ||
					( carInfo._Direction.x > 0f && carPos.x > _SpawnRight.transform.position.x + 1f ) )
				{
					if( carInfo._Direction.x > 0f )
					{
						this.SpawnCar( _SpawnRight.transform.position, -1f );
					}
					else
					{
						this.SpawnCar( _SpawnLeft.transform.position, 1f );
					}

					GameObject.Destroy( carInfo._GameObject );
					_Cars.Remove( carInfo );
					continue;
				}
			}
		}
	
		/////
		protected void SpawnCar( Vector3 inPos, float inDir )
		{
			GameObject prefab = _CarPrefabs[UnityEngine.Random.Range( 0, _CarPrefabs.Count )];

			// Parenting every car to the container lets DisableCars remove them all with one
			// Destroy.
			GameObject carGO = GameObject.Instantiate( prefab, _CarContainerGO.transform );
			carGO.transform.position = inPos;

			CCarInfo carInfo = new CCarInfo();
			carInfo._GameObject = carGO;
			carInfo._Speed = _Speed;
			carInfo._Direction.x = inDir;

			// Left-bound cars get a 180 degree yaw, so they face the opposite way to right-bound
			// ones.
			if( inDir < 0f ) {
				carGO.transform.Rotate( new Vector3( 0f, 180f, 0f ) );
			}

			// Apply a random material
			if( _RandomizeMaterial && _Materials.Count > 0 ) {
				Material mat = _Materials[ UnityEngine.Random.Range( 0, _Materials.Count ) ];

				MeshRenderer meshRenderer = K.Unity.GetChildComponentRecursive<MeshRenderer>( carGO );
				meshRenderer.material = mat;
			}

			_Cars.Add( carInfo );
		}

		/////
		public void DisableCars()
		{
			if( _CarContainerGO )
			{
				// Destroying the container also destroys every car instantiated under it; clearing
				// _CarsEnabled stops OnGameUpdate from moving them.
				GameObject.Destroy( _CarContainerGO );
			}

			_CarsEnabled = false;
		}

		/////
		protected class CCarInfo
		{
			/// <summary>
			/// SpawnCar sets only the x of _Direction, to +1 or -1; y and z stay 0, so cars move
			/// strictly along x.
			/// </summary>
			public GameObject _GameObject				= null;
			public Vector3 _Direction					= new Vector3( 1f, 0f, 0f );
			public float _Speed							= 10f;
		}
	}
}
