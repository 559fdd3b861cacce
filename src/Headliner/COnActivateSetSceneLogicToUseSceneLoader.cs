/*
 * At Start, copies _EnableSceneLoader into the scene logic's _UseSceneLoader flag if scene logic
 * exists.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


namespace Headliner
{
	public class COnActivateSetSceneLogicToUseSceneLoader : MonoBehaviour
	{
		public bool _EnableSceneLoader = true;


		void Start()
		{
			if (CMSceneLogic.sInstance != null)
			{
				CMSceneLogic.sInstance._UseSceneLoader = _EnableSceneLoader;
			}
		}
		void Update()
		{

		}
	}
}
