/*
 * In RotateXY mode, cycles the local scale through four sign patterns of X and Y, (+,+), (-,+),
 * (-,-) and (+,-), moving to the next pattern _Speed times per second. The base scale is taken in
 * Awake, and Z is left unchanged.
 */
using UnityEngine;

namespace K
{
	public class KScaleFlipper : MonoBehaviour
	{
		public enum EFlipMode
		{
			X,
			Y,
			RotateXY,
		}
		public EFlipMode				_FlipMode = EFlipMode.RotateXY;
		public float					_Speed = 1.0f;
		public bool						_RandomizeTimeOffset = true;
		public float					_TimeOffset = 0.0f;

		protected Vector3				_BaseScale = Vector3.zero;

		void Awake()
		{
			_BaseScale = this.transform.localScale;
			if (_RandomizeTimeOffset)
			{
				// A random offset keeps several instances from flipping in sync.
				_TimeOffset = UnityEngine.Random.Range(0.0f, 4.0f);
			}
		}

		// Update is called once per frame
		void Update()
		{
			if (_FlipMode == EFlipMode.RotateXY)
			{
				// For example, with Time.time 2.3, offset 0.5 and speed 1, the index is 2, so 2 %
				// 4 = 2 gives both axes negative.
				int _FlipIndex = (int)((Time.time + _TimeOffset) * _Speed);
				float _X = 1.0f;
				float _Y = 1.0f;

				switch (_FlipIndex % 4)
				{
					case 0: _X = 1.0f; _Y = 1.0f; break;
					case 1: _X = -1.0f; _Y = 1.0f; break;
					case 2: _X = -1.0f; _Y = -1.0f; break;
					case 3: _X = 1.0f; _Y = -1.0f; break;
				}

				transform.localScale = new Vector3(_BaseScale.x * _X, _BaseScale.y * _Y, _BaseScale.z);
			}
		}
	}

}
