/*
 * Animates a set of flares by the player's horizontal distance. Far out they use the out speed and
 * alpha, nearer they blend toward the in values, then toward the under values, and right under
 * they hold the under values. OnGameStart caches each flare's rotator and material, and
 * OnGameUpdate writes the rotator's y angular speed and the material's _Alpha. Beyond
 * _NoUpdateDistance nothing is written, so the flares keep their last values.
 */
using UnityEngine;

namespace Headliner
{
	public class CMStreetLightFlareController : CMBaseBehaviour
	{
		/// <summary>
		/// Per-flare values for the three distance bands. The rotator and material are filled in at
		/// start, not in the inspector.
		/// </summary>
		[System.Serializable]
		public class CFlareInfo
		{
			public GameObject _FlareGO;
			[HideInInspector]
			public CMAutoRotate _AutoRotator;
			[HideInInspector]
			public Material _Material;
			public float _OutSpeed = 1.0f;
			public float _OutAlpha = 1.0f;
			public float _InSpeed = 1.0f;
			public float _InAlpha = 1.0f;
			public float _UnderSpeed = 1.0f;
			public float _UnderAlpha = 1.0f;
		}
		public CFlareInfo[] _Flares;
		public float _NoUpdateDistance = 30.0f;
		public float _DistanceOut = 10.0f;
		public float _DistanceIn = 5.0f;
		public float _DistanceUnder = 2.0f;

		public override void OnGameStart()
		{
			base.OnGameStart();
			if (_Flares == null || _Flares.Length == 0)
				return;

			for (int i = 0; i < _Flares.Length; i++)
			{
				if (_Flares[i] != null && _Flares[i]._FlareGO)
				{
					_Flares[i]._AutoRotator = _Flares[i]._FlareGO.GetComponent<CMAutoRotate>();
					// Renderer.material gives this renderer its own material instance, so alpha
					// changes affect only this flare.
					_Flares[i]._Material = _Flares[i]._FlareGO.GetComponent<MeshRenderer>().material;
				}
			}
		}


		public override void OnGameUpdate()
		{
			base.OnGameUpdate();

			if (_Flares == null || _Flares.Length == 0)
				return;

			// Stays 0 without street logic or a player, which selects the right-under values.
			float distToPlayer = 0.0f;
			if (CMStreetLogic.Get() && CMStreetLogic.PlayerGO)
			{
				distToPlayer = CMStreetLogic.Get().DistanceXToPlayer(gameObject);
			}

			// if too far away, skip anim
			if (distToPlayer > _NoUpdateDistance)
				return;

			// way out in distance
			if (distToPlayer > _DistanceOut)
			{
				// The checks go from the farthest band inward and return at the first match, so
				// they expect _DistanceOut > _DistanceIn > _DistanceUnder.
				for (int i = 0; i < _Flares.Length; i++)
				{
					CFlareInfo info = _Flares[i];
					if (info == null)
						continue;

					if (info._AutoRotator != null)
					{
						info._AutoRotator._AngularSpeed.y = info._OutSpeed;
					}
					if (info._Material != null)
					{
						info._Material.SetFloat("_Alpha", info._OutAlpha);
					}
				}
				return;
			}

			// in range of flare
			if (distToPlayer > _DistanceIn)
			{
				// The blend is 1 at _DistanceIn and 0 at _DistanceOut. With in 5, out 10 and the
				// player at 7.5, it gives 0.5, halfway between the out and in values.
				float fLerp = 1.0f - Mathf.Clamp01((distToPlayer - _DistanceIn) / (_DistanceOut - _DistanceIn));

				for (int i = 0; i < _Flares.Length; i++)
				{
					CFlareInfo info = _Flares[i];
					if (info == null)
						continue;

					if (info._AutoRotator != null)
					{
						info._AutoRotator._AngularSpeed.y = Mathf.Lerp(info._OutSpeed, info._InSpeed, fLerp);
					}
					if (info._Material != null)
					{
						info._Material.SetFloat("_Alpha", Mathf.Lerp(info._OutAlpha, info._InAlpha, fLerp));
					}
				}

				return;
			}

			// between in and under
			if (distToPlayer > _DistanceUnder)
			{
				// The same blend one band closer: with under 2, in 5 and the player at 3, it gives
				// about 0.67, two thirds of the way from the in to the under values.
				float fLerp = 1.0f - Mathf.Clamp01((distToPlayer - _DistanceUnder) / (_DistanceIn - _DistanceUnder));

				for (int i = 0; i < _Flares.Length; i++)
				{
					CFlareInfo info = _Flares[i];
					if (info == null)
						continue;

					if (info._AutoRotator != null)
					{
						info._AutoRotator._AngularSpeed.y = Mathf.Lerp(info._InSpeed, info._UnderSpeed, fLerp);
					}
					if (info._Material != null)
					{
						info._Material.SetFloat("_Alpha", Mathf.Lerp(info._InAlpha, info._UnderAlpha, fLerp));
					}
				}

				return;
			}

			// right under the flare
			for (int i = 0; i < _Flares.Length; i++)
			{
				CFlareInfo info = _Flares[i];
				if (info == null)
					continue;

				if (info._AutoRotator != null)
				{
					info._AutoRotator._AngularSpeed.y = info._UnderSpeed;
				}
				if (info._Material != null)
				{
					info._Material.SetFloat("_Alpha", info._UnderAlpha);
				}
			}
		}

	}
}
