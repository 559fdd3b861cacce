/*
 * Component that holds one GameObject reference, assigned in the inspector, and has no per-frame
 * logic.
 */
using UnityEngine;

namespace K
{
	public class KRuntimeObjectEditor : MonoBehaviour
	{
		public GameObject _ObjectToEdit;


		private void Start()
		{
		}


		private void Update()
		{
		}
	}
}
