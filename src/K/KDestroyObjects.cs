using UnityEngine;

namespace K
{
	public class KDestroyObjects : MonoBehaviour
	{
		public float					_Delay = 0.0f;
		public GameObject[] _ObjectsToDestroy = null;

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
			// A negative _Delay marks the work as done, so the destroy runs only once. A _Delay of
			// 0 destroys on the first frame.
			if (_Delay < 0.0f)
			{
				return;
			}

			_Delay -= Time.deltaTime;
			if (_Delay <= 0.0f)
			{
				_Delay = -1.0f;
				foreach (GameObject _Object in _ObjectsToDestroy)
				{
					GameObject.Destroy(_Object);
				}

				_ObjectsToDestroy = null;
			}
		}
	}
}
