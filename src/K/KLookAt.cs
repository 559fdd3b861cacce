using UnityEngine;

namespace K
{
	public class KLookAt : MonoBehaviour
	{
		public GameObject						_Target;
		
		// Use this for initialization
		void Start()
		{
		
		}
		
		// Update is called once per frame
		void Update()
		{
			if (_Target == null)
			{
				return;
			}
		
			// Turns forward (+Z) toward the target every frame, using world up.
			transform.LookAt(_Target.transform.position);
		}
	}
}
