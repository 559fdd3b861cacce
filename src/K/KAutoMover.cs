/*
 * Moves the object each frame at _Speed times a direction, using scaled time. That direction
 * points toward _Target when one is set, or is _Direction turned into local space when _IsLocal is
 * set, or is the world-space _Direction otherwise.
 */
using UnityEngine;

namespace K
{
	public class KAutoMover : MonoBehaviour
	{
		public bool						_IsLocal = false;
		public Vector3					_Direction = Vector3.zero;
		public GameObject				_Target = null;
		public float					_Speed = 1.0f;

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			Vector3 _MyDirection = _Direction;
			if (_Target)
			{
				_MyDirection = _Target.transform.position - transform.position;
                // Normalizing makes the speed toward a target independent of distance. Without a
                // target, the length of _Direction also scales the speed.
                _MyDirection.Normalize();
			}
			else if (_IsLocal)
			{
				// MultiplyVector applies the object's rotation and scale but not its position.
				_MyDirection = transform.localToWorldMatrix.MultiplyVector(_Direction);
			}

			transform.position += _MyDirection * _Speed * Time.deltaTime;
		}
	}

}
