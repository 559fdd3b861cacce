/*
 * Fire entity that grows from zero to its spread width and can trigger a street panic when it
 * spawns. After its burn time it stops its particles and fades out its child post-process volumes
 * and audio emitters. Timing is counted in scene time from OnGameStart, and the extinguish step
 * runs once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Headliner
{
	public class CMStreetFire : CMStreetEntityBase
	{
		protected float _SpawnTime = -1f;
		protected bool _HasExtinguished = false;
	
		/////
		public float _SpreadDuration = 2.0f;
		public float _SpreadWidth = 1.0f;
		public float _BurnDuration = 10f;
		public bool _CausePanic = true;
	
		/////
		public override void Awake()
		{
			base.Awake();
		}

		/////
		public override void OnGameStart()
		{
			base.OnGameStart();

			_SpawnTime = CMSceneLogic.Get().SceneTime;

			if( _CausePanic )
				CMStreetLogic.Get().PanicStart( gameObject.transform.position, _BurnDuration > 0f ? _BurnDuration * 1.5f : -1f );
		}

		/////
		public override void OnGameUpdate()
		{
			float elapsed = CMSceneLogic.Get().SceneTime - _SpawnTime;
			if( _SpreadDuration > 0f )
			{
				// Growth is linear: with a 2 s spread and width 1, the scale is 0.5 on every axis
				// at 1 s and holds at 1 from 2 s on.
				float t = Mathf.Clamp01( elapsed / _SpreadDuration );
				float scale = t * _SpreadWidth;
				transform.localScale = new Vector3( scale, scale, scale );
			}

			// Remove the PostProcess and PS
			if( _HasExtinguished == false && elapsed >= _BurnDuration )
			{
				// Set before the teardown so it runs once only; a burn duration of 0 or less
				// triggers it on the first update.
				_HasExtinguished = true;

				// Stop all the particles
				List<ParticleSystem> particleList = K.Unity.GetChildComponentRecursiveAll<ParticleSystem>( gameObject );
				foreach( ParticleSystem ps in particleList )
				{
					ps.Stop( true );
				}

				// Fade out post processes
				List<CMStreetPostProcessVolume> ppvList = K.Unity.GetChildComponentRecursiveAll<CMStreetPostProcessVolume>( gameObject );
				foreach( CMStreetPostProcessVolume ppv in ppvList )
				{
					ppv.FadeOutAndDestroy();
				}

				// Fade out all fire sound effect emmiters
				List<CMAudioSourceController> audioSrcList = K.Unity.GetChildComponentRecursiveAll<CMAudioSourceController>( gameObject );
				foreach( CMAudioSourceController asc in audioSrcList )
				{
					asc.FadeOutAndDestroy();
				}
			}
		}
	}
}
