/*
 * After _DelayInSeconds of scaled time, rolls once and, if the roll succeeds, sets every listed
 * object's active state to _EnabledState. If _DisableObjectsOnAwake is set, the objects are first
 * turned off in Awake.
 */
using UnityEngine;

namespace K
{
	public class KEnableObjectsOnStartRandomChance : MonoBehaviour
	{
		[Header("Change")]
		public float							_Chance = 0.5f;
		public bool								_EnabledState = true;
		public float							_DelayInSeconds = 0.0f;
		public GameObject[]						_ObjectsToEnable = null;
		public bool								_DebugLog = false;
		[Header("Misc")]
		public bool								_DisableObjectsOnAwake = true;

		void Awake()
		{
			if (_DisableObjectsOnAwake)
			{
				foreach (GameObject _Object in _ObjectsToEnable)
				{
					if (_Object)
					{
						_Object.SetActive(false);
					}
				}
			}
		}

		// Update is called once per frame
		void Update()
		{
			if (_DelayInSeconds < 0.0f)
			{
				return;
			}

			_DelayInSeconds -= Time.deltaTime;
			if (_DelayInSeconds <= 0.0f)
			{
				// The value -1 marks the roll as done, so Update returns early on every later
				// frame.
				_DelayInSeconds = -1.0f;
				float _Roll = UnityEngine.Random.Range(0.0f, 1.0f);
				if (_DebugLog)
				{
					Log.Msg("Rolled Chance: " + _Roll + " vs. " + _Chance);
				}
				
				// With _Chance 0.5, a roll of 0.3 passes and 0.7 fails. A _Chance of 1 or more
				// always passes and one below 0 never does.
				if (_Roll <= _Chance)
				{
					foreach (GameObject _Object in _ObjectsToEnable)
					{
						if (_Object)
						{
							_Object.SetActive(_EnabledState);
						}
					}
				}
			}
		}
	}
}
