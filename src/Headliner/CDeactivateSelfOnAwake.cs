/*
 * Switches off its own GameObject the first time it wakes, and a flag guards against repeats.
 */
using UnityEngine;

namespace Headliner
{
	public class CDeactivateSelfOnAwake : MonoBehaviour
	{
		protected bool _Deactivated = false;
		void Awake()
		{
			if (!_Deactivated)
			{
				_Deactivated = true;
				gameObject.SetActive(false);
			}
		}
	}
}
