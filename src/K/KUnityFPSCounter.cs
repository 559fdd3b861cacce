/*
 * Counts Update and FixedUpdate calls over intervals of at least one real-time second, so time
 * scale has no effect. GetFPS and GetFixedFPS return the count from the last finished interval,
 * and 0 until one has finished.
 */
using UnityEngine;

namespace K
{
	public class KUnityFPSCounter : MonoBehaviour 
	{
		private int		_LastFPS;
		private int		_CurFps;
		private float		_LastSecondTime;

		private int		_FixedLastFPS;
		private int		_FixedCurFps;
		private float		_FixedLastSecondTime;

		public int GetFPS()
		{
			return _LastFPS;
		}

		public int GetFixedFPS()
		{
			return _FixedLastFPS;
		}

		private void Update() 
		{
			++_CurFps;

			if (Time.realtimeSinceStartup - _LastSecondTime >= 1.0f)
			{
				_LastFPS = _CurFps;
				_CurFps = 0;
				_LastSecondTime = Time.realtimeSinceStartup;
			}
		}

		private void FixedUpdate() 
		{
			++_FixedCurFps;

			if (Time.realtimeSinceStartup - _FixedLastSecondTime >= 1.0f)
			{
				_FixedLastFPS = _FixedCurFps;
				_FixedCurFps = 0;
				_FixedLastSecondTime = Time.realtimeSinceStartup;
			}
		}
	}
};
