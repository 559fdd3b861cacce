/*
 * Base for NPC components: Awake caches the CMStreetNPC on the same GameObject, and the field
 * stays null when none is attached.
 */
using UnityEngine;

namespace Headliner
{
	////////////////////////////////////////////////////////////////////////////////
	public class CMStreetEntityCompBase : CMBaseBehaviour
	{
		protected CMStreetNPC _myNPC				= null;

		/////
		public CMStreetNPC MyNPC { get { return _myNPC; } }

		/////
		public override void Awake()
		{
			base.Awake();
			_myNPC = GetComponent<CMStreetNPC>();
		}
	}
}
