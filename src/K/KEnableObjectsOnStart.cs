/*
 * Deactivates the listed objects in Awake and activates them again once _Delay seconds of scaled
 * time have passed, skipping null entries. Setting _Delay to -1 afterwards makes this happen once.
 */
using UnityEngine;

namespace K
{
	public class KEnableObjectsOnStart : MonoBehaviour
	{
		public float					_Delay = 0.0f;
		public GameObject[] _ObjectsToEnable = null;
		// Use this for initialization
		void Awake()
		{
			foreach (GameObject _Object in _ObjectsToEnable)
			{
				if (_Object)
				{
					_Object.SetActive(false);
				}
			}
		}

		// Update is called once per frame
		void Update()
		{
			if (_Delay < 0.0f)
			{
				return;
			}

			_Delay -= Time.deltaTime;
			if (_Delay <= 0.0f)
			{
				_Delay = -1.0f;
				foreach (GameObject _Object in _ObjectsToEnable)
				{
					if (_Object)
					{
						_Object.SetActive(true);
					}
				}
			}
		}
	}
}
