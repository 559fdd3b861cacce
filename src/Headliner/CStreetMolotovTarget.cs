/*
 * Marks a spot a molotov can be thrown at: hides its placeholder sprite at runtime and draws an
 * editor gizmo that depends on fire type. CMStreetMolotov reads _FireType and uses the x scale as
 * the fire spread multiplier.
 */
using UnityEngine;

namespace Headliner
{
	public class CStreetMolotovTarget : MonoBehaviour
	{
		public CMStreetMolotov.EFireType _FireType = CMStreetMolotov.EFireType.Object;

		/////
		public void Start()
		{
			// Disable image
			SpriteRenderer sprite = GetComponent<SpriteRenderer>();
			if( sprite ) {
				sprite.enabled = false;
			}
		}
	
		/////
		private void OnDrawGizmos()
		{
			if( _FireType == CMStreetMolotov.EFireType.Building ) {
				Gizmos.DrawIcon( transform.position, "GizmoMolotovIcon1.png" );
			}
			else {
				Gizmos.DrawIcon( transform.position, "GizmoMolotovIcon0.png" );
			}
		}
	}
}
